/*
 * Holds state for one NAS device. The constructor keeps the passed NasDeviceInfo, copies its
 * serial number and stores the unique id, then creates an empty connection-time dictionary, an
 * empty user data list and a timer. Stop halts that timer.
 */
using System;
using Ellemex.BackItUp;
using System.Collections.Generic;
using Utilities;
using System.Timers;
using BackItUp.Common;

namespace Dalvetia.Dashboard.Devices
{
    public class NasUserData
    {
        #region Members
        private Dictionary<string, DateTime> _deviceConnectedTimeDict;
        private List<UserDataCollection.DeviceUserData> _deviceUserDataList;

        private Timer _updateStatusTimer;

        public string UniqueId = "";
        private UserDataCollection.DeviceUserData _deviceData;
                
        private NasDeviceInfo _nas;
        private bool _isFirstSaved = false;

        private string _serialNumber;

        public string SerialNumber
        {
            get { return _serialNumber; }
            set { _serialNumber = value; }
        }
      
        #endregion
        
        #region Constructor
        /// <summary>
        /// nas must not be null, since its SerialNumber is read before anything else is assigned.
        /// </summary>
        public NasUserData(string uniqueId, NasDeviceInfo nas)
        {
            SerialNumber = nas.SerialNumber;
         
            _nas = nas;         
            UniqueId = uniqueId;
            _deviceConnectedTimeDict = new Dictionary<string, DateTime>();
            _deviceUserDataList = new List<UserDataCollection.DeviceUserData>();           
            
            // The timer is created with default settings and not started here; Stop only halts it.
            _updateStatusTimer = new Timer();
        }
        #endregion

        #region Public Interface

        public void Stop()
        {
            if (_updateStatusTimer != null)
            {
                _updateStatusTimer.Stop();
            }
        }
        #endregion
    }
}
