/*
 * Declares a COM-visible object that writes its state into and reads it back from an
 * IPropertyContainer, and carries a SharedObjectId and a SimpleIpcMessage value.
 */
using System;
using System.Runtime.InteropServices;
namespace Ellemex.Framework.SmmContracts
{
    [ComVisible(true)]
    [Guid("B0C4E3F2-DFBA-4205-AE03-A952166803AA")]
    public interface IPropertyContainerStorable
    {
        void ToPropertyContainer(IPropertyContainer container);
        void FromPropertyContainer(IPropertyContainer container);

        SharedObjectId Id { get; }
        SimpleIpcMessage ChangeMessageId { get; }
    }
}
