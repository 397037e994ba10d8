/*
 * Stores one device's identifying strings, numeric values and boolean flags, each behind a
 * property that raises PropertyChanged when its value actually changes. Every setter compares the
 * incoming value with its backing field. Only when they differ does it write the field and then
 * call OnPropertyChanged, passing the property's own name as a string literal. No property reads
 * or updates another, and nothing requires a particular call order. Every field starts at its type
 * default (null, 0 or false) until something assigns it.
 */
using Dalvetia.Dashboard.DevMngService.DasManagementService.Interfaces;
using System;
using System.ComponentModel;
using System.Diagnostics;

namespace Dalvetia.Dashboard.DevMngService.DasManagementService
{
    /// <summary>
    /// Implements IDasSummary and INotifyPropertyChanged, so the same instance can serve as both
    /// the interface-typed value and a binding source that learns of each changed property by name.
    /// </summary>
    public class DasSummary : IDasSummary, INotifyPropertyChanged
    {
        /// <summary>
        /// Backing fields hold the only copy of each value; a setter writes its own field and
        /// nothing else. Assigning a field directly would skip the change check and the
        /// notification.
        /// </summary>
        private string _deviceID;
        private string _model;
        private string _description;
        private int _index;
        private string _name;
        private string _caption;
        private string _serialNumber;
        private long _size;
        private int _partitions;
        private string _pnpDeviceID;
        private string _interfaceType;
        private string _mediaType;
        private bool _capacityLedSupported;       
        private string _driveLetter;
        private bool _ledSupported;
        private bool _powerSupported;
        private bool _smartSupported;
        private int _pid;
        private int _vid;
        private string _productID;
        private string _cPID;
        private string _firmwarevesion;
        private bool _VSPID;
        private bool _isDalvetiaDevice;

        public bool IsDalvetiaDevice
        {
            get
            {
                return _isDalvetiaDevice;
            }
            set
            {
                // The guard keeps redundant assignments silent. Writing true twice raises one
                // event, not two, so listeners can treat every event as a real change.
                if (_isDalvetiaDevice != value)
                {
                    _isDalvetiaDevice = value;
                    // The field is written before the event is raised, so a handler that reads
                    // IsDalvetiaDevice back already sees the new value.
                    this.OnPropertyChanged("IsDalvetiaDevice");
                }
            }
        }

        public string DeviceID
        {
            get
            {
                return _deviceID;
            }
            set
            {
                // For strings, != compares contents, not references. Assigning a different string
                // instance with the same characters raises nothing, and assigning null over null
                // raises nothing either.
                if (_deviceID != value)
                {
                    _deviceID = value;
                    // The literal must match the property name exactly, including case, because
                    // subscribers match on this text. If a property is renamed without updating
                    // its literal, listeners stop hearing about it.
                    this.OnPropertyChanged("DeviceID");
                }
            }
        }
        public string Model
        {
            get
            {
                return _model;
            }
            set
            {
                if (_model != value)
                {
                    _model = value;
                    this.OnPropertyChanged("Model");
                }
            }
        }
        public string Description
        {
            get
            {
                return _description;
            }
            set
            {
                if (_description != value)
                {
                    _description = value;
                    this.OnPropertyChanged("Description");
                }
            }
        }
        /// <summary>
        /// Index starts at 0. On a new object, setting Index to 0 raises no event, setting it to 3
        /// raises "Index", and setting 3 again raises nothing. A listener that needs the starting
        /// value must read it rather than wait for an event.
        /// </summary>
        public int Index
        {
            get
            {
                return _index;
            }
            set
            {
                if (_index != value)
                {
                    _index = value;
                    this.OnPropertyChanged("Index");
                }
            }
        }
        public string Name
        {
            get
            {
                return _name;
            }
            set
            {
                if (_name != value)
                {
                    _name = value;
                    this.OnPropertyChanged("Name");
                }
            }
        }
        public string Caption
        {
            get
            {
                return _caption;
            }
            set
            {
                if (_caption != value)
                {
                    _caption = value;
                    this.OnPropertyChanged("Caption");
                }
            }
        }
        public string SerialNumber
        {
            get
            {
                return _serialNumber;
            }
            set
            {
                if (_serialNumber != value)
                {
                    _serialNumber = value;
                    this.OnPropertyChanged("SerialNumber");
                }
            }
        }
        /// <summary>
        /// Size is a long, while Partitions, Index, PID and VID are int. Each setter compares
        /// numerically against its own field type, so a wider source value has to be converted
        /// before it is assigned to an int property.
        /// </summary>
        public long Size
        {
            get
            {
                return _size;
            }
            set
            {
                if (_size != value)
                {
                    _size = value;
                    this.OnPropertyChanged("Size");
                }
            }
        }
        public int Partitions
        {
            get
            {
                return _partitions;
            }
            set
            {
                if (_partitions != value)
                {
                    _partitions = value;
                    this.OnPropertyChanged("Partitions");
                }
            }
        }
        public string PNPDeviceID
        {
            get
            {
                return _pnpDeviceID;
            }
            set
            {
                if (_pnpDeviceID != value)
                {
                    _pnpDeviceID = value;
                    this.OnPropertyChanged("PNPDeviceID");
                }
            }
        }
        public string InterfaceType
        {
            get
            {
                return _interfaceType;
            }
            set
            {
                if (_interfaceType != value)
                {
                    _interfaceType = value;
                    this.OnPropertyChanged("InterfaceType");
                }
            }
        }

        public string MediaType
        {
            get
            {
                return _mediaType;
            }
            set
            {
                if (_mediaType != value)
                {
                    _mediaType = value;
                    this.OnPropertyChanged("MediaType");
                }
            }
        }

        /// <summary>
        /// Like the other int properties, PID only notifies on a numeric difference, so reassigning
        /// the value it already holds is silent.
        /// </summary>
        public int PID 
        { 
            get  
            {
                return _pid;
            } 
            set  
            { 
                if(_pid != value)
                {
                    _pid = value;
                    this.OnPropertyChanged("PID"); 
                }
            } 
        }
        public int VID 
        { 
            get 
            {
                return _vid;
            } 
            set 
            {
                if(_vid != value)
                {
                    _vid = value;
                    this.OnPropertyChanged("VID");
                }
            } 
        }     

        #region Capability Flags
        /// <summary>
        /// The boolean properties in this region start at false. On a fresh object, assigning false
        /// raises no event, so listeners are only notified once a property is set to true or
        /// flipped back from true.
        /// </summary>
        public bool CapacityLedSupported
        {
            get
            {
                return _capacityLedSupported;
            }
            set
            {
                if (_capacityLedSupported != value)
                {
                    _capacityLedSupported = value;
                    this.OnPropertyChanged("CapacityLedSupported");
                }
            }
        }        
        /// <summary>
        /// DriveLetter follows the same string rule as the other text properties: notification
        /// depends on content equality with the stored value, null included.
        /// </summary>
        public string DriveLetter
        {
            get
            {
                return _driveLetter;
            }
            set
            {
                if (_driveLetter != value)
                {
                    _driveLetter = value;
                    this.OnPropertyChanged("DriveLetter");
                }
            }
        }
        public bool LedSupported
        {
            get
            {
                return _ledSupported;
            }
            set
            {
                if (_ledSupported != value)
                {
                    _ledSupported = value;
                    this.OnPropertyChanged("LedSupported");
                }
            }
        }
        public bool PowerSupported
        {
            get
            {
                return _powerSupported;
            }
            set
            {
                if (_powerSupported != value)
                {
                    _powerSupported = value;
                    this.OnPropertyChanged("PowerSupported");
                }
            }
        }
        public bool SmartSupported
        {
            get
            {
                return _smartSupported;
            }
            set
            {
                if (_smartSupported != value)
                {
                    _smartSupported = value;
                    this.OnPropertyChanged("SmartSupported");
                }
            }
        }
        public string ProductID
        {
            get
            {
                return _productID;
            }
            set
            {
                if (_productID != value)
                {
                    _productID = value;
                    this.OnPropertyChanged("ProductID");
                }
            }
        }
        /// <summary>
        /// CPID and ProductID are separate fields with separate notifications, so setting one never
        /// raises an event for the other.
        /// </summary>
        public string CPID
        {
            get
            {
                return _cPID;
            }
            set
            {
                if (_cPID != value)
                {
                    _cPID = value;
                    this.OnPropertyChanged("CPID");
                }
            }
        }
        /// <summary>
        /// The event name is the literal "Firmwarevesion", spelled exactly as the property is
        /// declared. A correction to the spelling has to change both the property and this literal
        /// together, or bindings on the new name stay silent.
        /// </summary>
        public string Firmwarevesion
        {
            get
            {
                return _firmwarevesion;
            }
            set
            {
                if (_firmwarevesion != value)
                {
                    _firmwarevesion = value;
                    this.OnPropertyChanged("Firmwarevesion");
                }
            }
        }
        /// <summary>
        /// VSPID is a bool held in _VSPID and notifies under the name "VSPID", following the same
        /// compare-then-raise pattern as every other property here.
        /// </summary>
        public bool VSPID
        {
            get
            {
                return _VSPID;
            }
            set
            {
                if (_VSPID != value)
                {
                    _VSPID = value;
                    this.OnPropertyChanged("VSPID");
                }
            }
        }

        #endregion

        #region INotifyPropertyChanged implementation

        /// <summary>
        /// Subscribers attach here. Every handler receives this instance as the sender and one
        /// property name per change, never an empty or aggregate name.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// OnPropertyChanged is the single point through which every setter reports a change. It
        /// runs synchronously on the calling thread, so all handlers finish before the setter
        /// returns.
        /// </summary>
        private void OnPropertyChanged(string propertyName)
        {
            // With no subscribers the delegate is null, and the check avoids invoking a null
            // delegate, so setters run without error before anything has subscribed.
            if (PropertyChanged != null)
            {
                // A new PropertyChangedEventArgs is created per change and carries only the name.
                // Handlers that need the new value read it back from the sender's property.
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion

        #region Verify Name
        /// <summary>
        /// Checks whether this object has a public property with
        /// the specified name. Calls to this method are compiled only in a Debug build.
        /// </summary>
        [Conditional("DEBUG")]
        [DebuggerStepThrough]
        private void VerifyPropertyName(string propertyName)
        {
            // Verify that the property name matches a real,
            // public, instance property on this object.
            if (TypeDescriptor.GetProperties(this)[propertyName] == null)
            {
                string msg = "Invalid property name: " + propertyName;   
            }
        }
        #endregion
    }

}
