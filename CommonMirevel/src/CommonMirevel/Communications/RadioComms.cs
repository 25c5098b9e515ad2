using System;
using System.Management;

namespace CommonMirevel.Communications
{
    /// <summary>
    /// This class is a common interface for all radio communications devices. This class
    /// will handle communication with the Jayhawk, Quavitec and Savanna.
    /// </summary>
    public class RadioComms : ICommsCallbacks
    {

        #region METHODS_AND_PROPERTIES

        // Public being able to connect to a device.
        public bool IsConnected   { get { return m_comms.IsConnected; } }
        /// <summary>
        /// Reports the last type passed to SetCommDeviceType; stays UNKNOWN until a supported radio
        /// is selected, even if one is attached.
        /// </summary>
        public MirevelUSB.USBDevice.DeviceType DeviceType { get { return m_deviceType; } }

        /// <summary>
        /// All three radio links are built up front and reused, so switching device type never
        /// recreates them or their subscriptions.
        /// </summary>
        public RadioComms()
        {
            // Create the dummy comms.
            m_dummyComms = new Comms();

            // Create the jayhawk comms.
            m_jayhawkComms = new JayhawkComms( this );

            // Create the quavitec comms.
            m_quavitecComms = new QuavitecComms( this );

            // Create the savanna comms.
            m_savannaComms = new SavannaComms( this );

            // Create the set addressing timer for the Savanna comms.
            m_savannaSetAddressingTimer = new System.Timers.Timer();
            // Set addressing starts half a second after Savanna is selected rather than at once,
            // giving the connection time to come up first.
            m_savannaSetAddressingTimer.Interval = 500;

            // Initially clear the device notification buffer.
            m_deviceNotificationsBuffer = new IntPtr[6];

            // The six slots are indexed by the DeviceType value cast to int; the finalizer only
            // stops slots that are not IntPtr.Zero.
            for( int i = 0; i < 6; i++ )
            {
                m_deviceNotificationsBuffer[i] = IntPtr.Zero;
            }

            // By default set the device type to unknown.
            m_deviceType = MirevelUSB.USBDevice.DeviceType.UNKNOWN;
            // m_comms is never left null: it starts on the dummy link so Connect, Send and
            // IsConnected work before any radio is found.
            m_comms = m_dummyComms;

            // Only the Savanna link's timeout and message-sent events are forwarded here; the
            // other links report back only through the ICommsCallbacks methods.
            m_savannaComms.OnCommTimeoutEvent += new Comms.CommTimeoutEventHandler( this.OnComms_CommTimeout );
            m_savannaComms.OnMessageSentEvent += new Comms.MessageSentEventHandler( OnComms_MessageSent );

            m_savannaSetAddressingTimer.Elapsed += new System.Timers.ElapsedEventHandler( OnSavannaSetAddressingTimer_Elapsed );

        } // End of constructor

        /// <summary>
        /// Runs on the finalizer thread with no guaranteed timing, so notification handles stay
        /// registered until this object is collected.
        /// </summary>
        ~RadioComms()
        {
            // Destruct all of the device notifications.
            for( int i = 0; i < m_deviceNotificationsBuffer.Length; i++ )
            {
                if( m_deviceNotificationsBuffer[i] != IntPtr.Zero )
                {
                    MirevelUSB.USBDevice.StopDeviceNotification( m_deviceNotificationsBuffer[i] );
                }
            }

        } // End of destructor

        /// <summary>
        /// Overload without an error handler; it passes null for the error delegate.
        /// </summary>
        public void SetSavannaSetAddressingDelegates( Comms.SavannaSetAddressingStartDelegate StartSetAddressing, Comms.SavannaSetAddressingEndDelegate EndSetAddressing )
        {
            SetSavannaSetAddressingDelegates( StartSetAddressing, EndSetAddressing, null );
            return;
        }

        public void SetSavannaSetAddressingDelegates( Comms.SavannaSetAddressingStartDelegate StartSetAddressing, Comms.SavannaSetAddressingEndDelegate EndSetAddressing, Comms.SavannaSetAddressingErrorDelegate SetAddressingError )
        {
            m_savannaComms.SetDelegatesForSetAddressing( StartSetAddressing, EndSetAddressing, SetAddressingError );
            return;
        }

        public void SetSavannaSetAddressOnConnect( bool callSetAddressOnConnect )
        {
            m_savannaComms.SetSetAddressOnConnect( callSetAddressOnConnect );
            return;
        }

        public void SetSavannaAlwaysSkipSetAddress( bool alwaysSkip )
        {
            m_savannaComms.SetAlwaysSkipSetAddress( alwaysSkip );
            return;
        }

        /// <summary>
        /// Setting the same type again does nothing, so the current link is not disconnected and
        /// the Savanna timer is not restarted.
        /// </summary>
        public void SetCommDeviceType( MirevelUSB.USBDevice.DeviceType deviceType )
        {
            if( deviceType != m_deviceType )
            {
                // Clean up and disconnect the other comms class.
                if( m_comms != null )
                {
                    // The old link is disconnected before m_comms is swapped, so only one link is
                    // ever left holding the device.
                    m_comms.Disconnect();
                }

                if( m_deviceType == MirevelUSB.USBDevice.DeviceType.SAVANNA )
                {
                    // If we were connected to Savanna, a set addressing still waiting on the timer
                    // is dropped and SetAddressing( false ) resets variables and unlocks the set
                    // address button, whatever type comes next.
                    m_savannaSetAddressingTimer.Enabled = false;
                    m_savannaComms.SetAddressing( false );
                }

                switch( deviceType )
                {
                    case MirevelUSB.USBDevice.DeviceType.JAYHAWK:
                    {
                        // Use the jayhawk communications.
                        m_comms = m_jayhawkComms;
                        break;
                    }
                    case MirevelUSB.USBDevice.DeviceType.QUAVITEC:
                    {
                        // Use the quavitec comms.
                        m_comms = m_quavitecComms;
                        break;
                    }
                    case MirevelUSB.USBDevice.DeviceType.SAVANNA:
                    {
                        // Use the savanna comms.
                        m_comms = m_savannaComms;

                        // Set addressing depends on how we connect.  After connecting, it should start automatically.
                        m_savannaSetAddressingTimer.Enabled = true;

                        break;
                    }
                    // Any type not listed, including UNKNOWN, falls back to the dummy link.
                    default:
                    {
                        // Use the dummy comms.
                        m_comms = m_dummyComms;
                        break;
                    }
                }

                // Set the device to the new type.
                m_deviceType = deviceType;
            }
        }
        
        // Connect to the device.
        public bool Connect()
        {
            return m_comms.Connect();
        }
        
        // Disconnect from the device.
        public void Disconnect()
        {
            m_comms.Disconnect();
        }
        
        public void Send(PeldeRo.RadioMessage message)
        {
            m_comms.Send(message);
            return;
        }
        
        public void SetMonitorPackets(bool monitor)
        {
            m_comms.SetMonitorPackets(monitor);
        }

        // Function to retrieve the string of the device type.
        public override String ToString()
        {
            string deviceString;
            
            // Get the device string.
            switch( m_deviceType )
            {
                case MirevelUSB.USBDevice.DeviceType.JAYHAWK:
                {
                    deviceString = "Jayhawk";
                    break;
                }
                case MirevelUSB.USBDevice.DeviceType.QUAVITEC:
                {
                    deviceString = "Quavitec";
                    break;
                }
                case MirevelUSB.USBDevice.DeviceType.SAVANNA:
                {
                    deviceString = "Savanna";
                    break;
                }
                default:
                {
                    deviceString = "Unknown";
                    break;
                }
            }

            // Return the device string.
            return deviceString;
        }

        /// <summary>
        /// Quavitec and Savanna share one notification; it is registered only while the Quavitec slot
        /// is still IntPtr.Zero, so calling this twice does not register it again.
        /// </summary>
        public void RegisterForAllDevicesNotifications( IntPtr windowHandle )
        {
            // Only register the connect if the device buffer hasn't been filled yet.
            for( int i = 0; i < m_deviceNotificationsBuffer.Length; i++ )
            {
                // Assumes DeviceType values 0 to 5 line up with the buffer slots.
                MirevelUSB.USBDevice.DeviceType deviceType = (MirevelUSB.USBDevice.DeviceType)i;

                switch ( deviceType )
                {
                    case MirevelUSB.USBDevice.DeviceType.JAYHAWK:
                    {
                        RadioComms.RegisterForDeviceNotificationsJayhawk( windowHandle, ref m_deviceNotificationsBuffer[i] );
                        break;
                    }
                    case MirevelUSB.USBDevice.DeviceType.QUAVITEC:
                    case MirevelUSB.USBDevice.DeviceType.SAVANNA:
                    {
                        // Quavitec's slot is tested, but the handle is stored in the current slot,
                        // so the Savanna slot can hold a second handle if Quavitec's registration
                        // left its slot at zero.
                        if( m_deviceNotificationsBuffer[(int)MirevelUSB.USBDevice.DeviceType.QUAVITEC] == IntPtr.Zero )
                        {
                            RadioComms.RegisterForDeviceNotificationsQuavitec( windowHandle, ref m_deviceNotificationsBuffer[i] );
                        }
                        break;
                    }
                    case MirevelUSB.USBDevice.DeviceType.UNKNOWN:
                    case MirevelUSB.USBDevice.DeviceType.MAX_DEVICE_TYPE:
                    default:
                    {
                        // Do nothing.
                        break;
                    }
                }
            }

            // Return of register for device notifications.
            return;
        }

        /// <summary>
        /// Searches for the first radio device that's connected to the computer via USB. This function will connect
        /// to the device if it finds one. The actual searching and communications are handled by the communication
        /// class so this function will just update the radio comms class.
        /// </summary>
        /// <returns>True if a radio has been found, false if no supported radio is connected via USB.</returns>
        public bool FindFirstSupportedDevice()
        {
            bool foundDevice = false;

            // Create a query for all USB devices.
            SelectQuery query = new SelectQuery( "SELECT * FROM Win32_PnPEntity WHERE DEVICEID LIKE 'USB%'" );

            // Create a managment object searcher from the query.
            ManagementObjectSearcher moSearch = new ManagementObjectSearcher( query );

            // Loop through each object found and compare the device IDs to see if they are supported
            // radios.
            MirevelUSB.USBDevice.DeviceType deviceType = MirevelUSB.USBDevice.DeviceType.UNKNOWN;
            // Only the first supported device in enumeration order is used; later radios are
            // ignored.
            foreach( ManagementObject MO in moSearch.Get() )
            {
                // Get the device ID.
                string deviceID = MO["DeviceID"].ToString();

                // Compare the device IDs with our list.
                deviceType = MirevelUSB.USBDevice.DeviceNameToDeviceType( deviceID );

                if( deviceType != MirevelUSB.USBDevice.DeviceType.UNKNOWN )
                {
                    // This must be a supported device, set the device type.
                    SetCommDeviceType( deviceType );
                    
                    // No need to search anymore.
                    break;
                }
            }

            // Also true when the radio found is already the current type, because
            // SetCommDeviceType then does nothing but the search still reports success.
            if( deviceType != MirevelUSB.USBDevice.DeviceType.UNKNOWN )
            {
                // Found our device.
                foundDevice = true;
            }

            // Return whether or not we have found a device or not.
            return foundDevice;

        } // End of FindFirstSupportedDevice


        #endregion // End of METHODS_AND_PROPERTIES


        #region CALLBACK_HANDLERS

        // Callback messages from the devices
        /////////////////////////////////////

        void OnComms_CommTimeout(object comms, Common.CommTimeoutEventArgs e)
        {
            // Re-raised with this object as sender so listeners never see the internal link; only
            // IsRead is copied across.
            OnCommTimeoutEvent( this, new Common.CommTimeoutEventArgs( e.IsRead ) );
            return;
        }
        
        void OnComms_MessageSent(object comms, EventArgs e)
        {
            OnMessageSentEvent( this, new EventArgs() );
            return;
        }

        void OnSavannaSetAddressingTimer_Elapsed( object source, System.Timers.ElapsedEventArgs e )
        {
            // Disabled first so each Savanna selection triggers set addressing only once.
            m_savannaSetAddressingTimer.Enabled = false;
            m_savannaComms.SetAddressing( true );
            return;
        }


        #endregion // End of CALLBACK_HANDLERS


        #region EVENT_DEFINITIONS

        // Define events for sending messages back to the caller.
        public delegate void MessageReceivedEventHandler( object radioComm, RadioCommEventArgs commEventArgs );
        /// <summary>
        /// Has no empty default handler, so MessageReceived throws if no listener is attached.
        /// </summary>
        public event MessageReceivedEventHandler OnMessageReceivedEvent;
        
        public delegate void RadioExceptionEventHandler( object radioComm, RadioExceptionEventArgs exceptionEventArgs );
        /// <summary>
        /// Has no empty default handler, so RadioException throws if no listener is attached.
        /// </summary>
        public event RadioExceptionEventHandler OnRadioExceptionEvent;
        
        public delegate void CommTimeoutEventHandler( object radioComms, Common.CommTimeoutEventArgs eventArgs );
        public event CommTimeoutEventHandler OnCommTimeoutEvent = delegate{};
        
        public delegate void MessageSentEventHandler( object comms, EventArgs eventArgs );
        /// <summary>
        /// The empty default delegate lets this event be raised with no subscribers.
        /// </summary>
        public event MessageSentEventHandler OnMessageSentEvent = delegate{};


        #endregion // End of EVENT_DEFINITIONS


        #region REGISTER_DEVICE_NOTIFICATIONS

        // Registration functions for USB device events
        ///////////////////////////////////////////////

        // Register for device configuration changes for attaching and detaching a radio. True will be returned
        // if we could register for the notification, false means it could not be obtained. A non-zero device notification
        // registry handle will be returned in deviceNotificationHandle if successful. Note: This function should only
        // be called once per device type.
        public static bool RegisterForDeviceNotificationsJayhawk( IntPtr windowHandle, ref IntPtr deviceNotificationHandle )
        {
            Guid deviceGuid = MirevelUSB.USBDevice.JAYHAWK_GUID;
            return RegisterForDeviceNotifications( ref deviceGuid, windowHandle, ref deviceNotificationHandle );
        }
        public static bool RegisterForDeviceNotificationsQuavitec( IntPtr windowHandle, ref IntPtr deviceNotificationHandle )
        {
            Guid deviceGuid = MirevelUSB.USBDevice.QUAVITEC_GUID;
            return RegisterForDeviceNotifications( ref deviceGuid, windowHandle, ref deviceNotificationHandle );
        }
        /// <summary>
        /// Fails only if the USB registration fails; on success the handle is written through the
        /// ref argument.
        /// </summary>
        public static bool RegisterForDeviceNotifications( ref Guid deviceGuid, IntPtr windowHandle, ref IntPtr deviceNotificationHandle )
        {
            bool returnValue = true;

            if( returnValue == true )
            {
                returnValue = MirevelUSB.USBDevice.RegisterForDeviceNotifications( windowHandle, deviceGuid, ref deviceNotificationHandle );
            }

            return returnValue;
        }

        // Stop the device notifications.
        public static void StopDeviceNotification( IntPtr windowHandle )
        {
            MirevelUSB.USBDevice.StopDeviceNotification( windowHandle );
        }

        // Called when Comms receives a message.
        public void MessageReceived( PeldeRo.RadioMessage message )
        {
            OnMessageReceivedEvent( this, new RadioCommEventArgs( message ) );
            return;
        }

        // Called if Comms receives a radio exception.
        public void RadioException( String message )
        {
            OnRadioExceptionEvent( this, new RadioExceptionEventArgs( message ) );
            return;
        }


        #endregion // End of REGISTER_DEVICE_NOTIFICATIONS


        #region MEMBER_VARIABLE_DEFINITIONS

        private Comms m_dummyComms;
        private Comms m_comms;
        private JayhawkComms m_jayhawkComms;
        private QuavitecComms m_quavitecComms;
        private SavannaComms m_savannaComms;
        private MirevelUSB.USBDevice.DeviceType m_deviceType;
        private IntPtr[] m_deviceNotificationsBuffer;
        private System.Timers.Timer m_savannaSetAddressingTimer;

        #endregion // End of MEMBER_VARIABLE_DEFINITIONS
    } // End of RadioComms class
} // End of Communications namespace
