/*
 * Lists the result codes of the file service, each labelled with the message text that
 * GetDescription returns for it.
 */
using System.Runtime.Serialization.Json;
using System.ServiceModel;
using System.ServiceModel.Channels;
using NBNetworkLib;
using NBWcfRestLib.Common;
using Dalvetia.Dashboard.DevMngService;
using Dalvetia.Dashboard.NordeRix;

namespace NBWcfRestLib.Files
{
    /// <summary>
    /// Only OK is numbered explicitly and the rest count up from it, so InvalidParams is 1 and the
    /// last member is 17; inserting or reordering a member changes the number of every member after
    /// it.
    /// </summary>
    enum ErrorCode
    {
        [Description("OK!")]
        OK = 0,
        [Description("Parameters error!")]
        InvalidParams,
        [Description("Wrong device id!")]
        InvalidDeviceID,
        [Description("Requested Upload ID isn't match expected!")]
        InvalidId,
        [Description("Requested offset isn't match expected!")]
        InvalidOffest,
        [Description("Session expired!")]
        Expired,
        [Description("Request resource not found!")]
        NotFound,
        [Description("Request resource is already exist!")]
        AlreadyExists,
        [Description("Operation is forbidden!")]
        Forbidden,
        [Description("Bad request!")]
        BadRequest,
        [Description("Service is busy!")]
        Busy,
        [Description("Repository have not been initilized!")]
        BasePathNotSet,
        [Description("Free space on backup target is not sufficient !")]
        TargetNoEnoughFreeSpace,
        /// <summary>
        /// Unknown is 13, in the middle of the list, and the four codes after it are 14 to 17.
        /// </summary>
        [Description("Unknown Error!")]
        Unknown,
        [Description("Read Access Deny!")]
        ReadAccessDeny,
        [Description("Write Access Deny!")]
        WriteAccessDeny,
        [Description("Dalvetia User Not Login!")]
        DalvetiaUserNotLogin,
        [Description("Target drive is unavailable!")]
        DalvetiaDeviceUnavailable
    }

}
