using Microsoft.Win32;

namespace RenlaRex
{
    /// <summary>
    /// These constants are the names of standard Windows sound events, so each value must match an
    /// event name exactly as spelled. The C# names may differ in spelling from their values, but
    /// only the string value is looked up. Renaming a constant breaks callers at compile time,
    /// while changing a value silently plays a different sound or none. Because they are const,
    /// their values are copied into calling assemblies at build time, so a changed value needs
    /// those callers rebuilt. A name with no sound assigned on the machine plays nothing rather
    /// than failing. The namespace is imported for registry access, which is where Windows keeps
    /// these event names and their sound files.
    /// </summary>
    public static class Sound
    {
        /// <summary>
        /// The default sound.
        /// </summary>
        public const string DEFAULT = ".Default";
        /// <summary>
        /// Program error sound.
        /// </summary>
        public const string APP_FAULT = "AppGPFault";
        /// <summary>
        /// Select command for Program Manager
        /// </summary>
        public const string SELECT = "CCSelect";
        /// <summary>
        /// Close program sound.
        /// </summary>
        public const string CLOSE = "Close";
        /// <summary>
        /// Critical Battery alarm. for example,Play when battery runs flat.
        /// </summary>
        public const string CRITICAL_BATTERY_ALARM = "CriticalBatteryAlarm";
        /// <summary>
        /// Play when new hardware device is connected.
        /// </summary>
        public const string DEVICE_CONNCET = "DeviceConnect";
        /// <summary>
        /// Play when hardware device is disconnected.
        /// </summary>
        public const string DEVICE_DISCONNECT = "DeviceDisconnect";
        /// <summary>
        /// Play when hardware device is failed.
        /// </summary>
        public const string DEVICE_FAIL = "DeviceFail";
        /// <summary>
        /// Low Battery alarm, for example, Play when battery goes dead.
        /// </summary>
        public const string LOW_BATTERY_ALARM = "LowBatteryAlarm";
        /// <summary>
        /// New mail notification sound.
        /// </summary>
        public const string MAIL_BEEP = "MailBeep";
        /// <summary>
        /// Maximize command for Program Manager
        /// </summary>
        public const string MAXIMIZE = "Maximize";
        /// <summary>
        /// Triggers a menu command
        /// </summary>
        public const string MENU_COMMAND = "MenuCommand";
        /// <summary>
        /// Activates a popup menu
        /// </summary>
        public const string MENU_POPUP = "MenuPopup";
        /// <summary>
        /// Minimize command for Program Manager
        /// </summary>
        public const string MINIMIZE = "Minimize";
        /// <summary>
        /// Open command for Program Manager
        /// </summary>
        public const string OPEN = "Open";
        /// <summary>
        /// Print Complete. For example, Play when printing is complete.
        /// </summary>
        public const string PRINT_COMPLETE = "PrintComplete";
        /// <summary>
        /// Restore Down command for Program Manager
        /// </summary>
        public const string RESTORE_DOWN = "RestoreDown";
        /// <summary>
        /// Restore Up command for Program Manager
        /// </summary>
        public const string RESTORE_UP = "RestoreUp";
        /// <summary>
        /// Shows a toolbar band.
        /// </summary>
        public const string SHOW_BAND = "ShowBand";
        /// <summary>
        /// Alert based informational messages.
        /// </summary>
        public const string SYSTEM_ASTERISK = "SystemAsterisk";
        /// <summary>
        /// Alert warning messages
        /// </summary>
        public const string SYSTEM_EXCLAMATION = "SystemExclamation";
        /// <summary>
        /// Exiting Windows.
        /// </summary>
        public const string SYSTEM_EXIT = "SystemExit";
        /// <summary>
        /// Critically error messages They are shown alerting user that something has gone seriously wrong;
        /// </summary>
        public const string SYSTEM_HAND = "SystemHand";
        /// <summary>
        /// System notification sound.
        /// </summary>
        public const string SYSTEM_NOTIFICATION = "SystemNotification";
        /// <summary>
        /// Prompt messages
        /// </summary>
        public const string SYSTEM_QUESTION = "SystemQuestion";
        /// <summary>
        /// Starting up Windows
        /// </summary>
        public const string SYSTEM_START = "SystemStart";
        /// <summary>
        /// Logging Off Windows
        /// </summary>
        public const string WINDOWS_LOG_OFF = "WindowsLogoff";
        /// <summary>
        /// Logging On Windows
        /// </summary>
        public const string WINDOWS_LOG_ON = "WindowsLogon";
    }
}
