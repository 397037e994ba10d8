/*
 * Carries which site a login completed against and where it was started from; the entry point
 * defaults to Other unless a handler's caller sets it.
 */
using Dalvetia.Dashboard.Contract.DataItem;
using System;

namespace Dalvetia.Dashboard.SNSBLL
{
	public class LoginComplectedEventArg : EventArgs
	{
		SnsSite loginSite;
		public SnsSite LoginSite
		{
			get { return loginSite; }
			set
			{
				loginSite = value;
			}
		}

		LoginEntryPoint loginEntryPoint = LoginEntryPoint.Other;
		public LoginEntryPoint LoginEntryPoint
		{
			get { return loginEntryPoint; }
			set { loginEntryPoint = value; }
		}
	}
}
