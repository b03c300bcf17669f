/*
 * Plays a Windows system sound event chosen from a fixed enum by passing its registry alias name
 * to the winmm PlaySound call with SND_ALIAS. Each Aliases member carries its alias string in an
 * AliasesValueAttribute, and the Value extension reads that string by reflection on every play.
 * Instances come from FromAlias or Default. The inherited Play runs PlaySound on a background
 * thread and retries while it returns false.
 */
namespace Brimeto.Rw.Cylenix.Core.Media.Sounds
{
    public class RegistrySoundPlayer : SoundPlayer
    {

        private readonly Aliases _RegistryAlias;
        protected RegistrySoundPlayer(Aliases RegistryAlias)
        {
            _RegistryAlias = RegistryAlias;
        }
        /// <summary>
        /// The parameterless form picks Aliases.DEFAULT, and Default exposes it.
        /// </summary>
        protected RegistrySoundPlayer()
        {
            _RegistryAlias = Aliases.DEFAULT;
        }

        public Aliases RegistryAlias { get { return _RegistryAlias; } }

        protected override bool PlaySound()
        {
            // SND_ASYNC lets the call return once playback starts. With SND_NOSTOP the call
            // returns false when another sound is already playing, which makes the base class
            // retry.
            return SoundPlayer.PlaySound(_RegistryAlias.Value(), System.IntPtr.Zero, (PlaySoundFlags.SND_ASYNC | PlaySoundFlags.SND_NOSTOP | PlaySoundFlags.SND_ALIAS));
        }

        public static RegistrySoundPlayer FromAlias(Aliases Alias)
        {
            return new RegistrySoundPlayer(Alias);
        }
        public static RegistrySoundPlayer Default()
        {
            return new RegistrySoundPlayer();
        }


        /// <summary>
        /// Attaches the alias string to an enum member, and AliasesExtensions.Value reads it back
        /// using the member's name.
        /// </summary>
        public class AliasesValueAttribute : System.Attribute
        {
            private readonly string _Value;
            public AliasesValueAttribute(string Value)
            {
                _Value = Value;
            }
            public string Value { get { return _Value; } }
        }

        /// <summary>
        /// The lookup goes by member name, not by number, so a new member needs its own
        /// AliasesValueAttribute; without one, Value returns string.Empty.
        /// </summary>
        public enum Aliases : int
        {
            /// <summary>
            /// The attribute text, not the member name, is what reaches PlaySound.
            /// </summary>
            [AliasesValueAttribute(".Default")]
            DEFAULT = 0,
            [AliasesValueAttribute("AppGPFault")]
            APP_FAULT = 1,
            [AliasesValueAttribute("CCSelect")]
            SELECT = 2,
            [AliasesValueAttribute("ChangeTheme")]
            CHANGE_THEME = 3,
            [AliasesValueAttribute("Close")]
            CLOSE = 4,
            [AliasesValueAttribute("CriticalBatteryAlarm")]
            CRITICAL_BATTERY_ALARM = 5,
            [AliasesValueAttribute("DeviceConnect")]
            DEVICE_CONNECT = 6,
            [AliasesValueAttribute("DeviceDisconnect")]
            DEVICE_DISCONNECT = 7,
            [AliasesValueAttribute("DeviceFail")]
            DEVICE_FAIL = 8,
            [AliasesValueAttribute("LowBatteryAlarm")]
            LOW_BATTERY_ALARM = 9,
            [AliasesValueAttribute("MailBeep")]
            MAIL_BEEP = 10,
            [AliasesValueAttribute("Maximize")]
            MAXIMIZE = 11,
            [AliasesValueAttribute("MenuCommand")]
            MENU_COMMAND = 12,
            [AliasesValueAttribute("MenuPopup")]
            MENU_POPUP = 13,
            [AliasesValueAttribute("Minimize")]
            MINIMIZE = 14,
            [AliasesValueAttribute("Open")]
            OPEN = 15,
            [AliasesValueAttribute("PrintComplete")]
            PRINT_COMPLETE = 16,
            [AliasesValueAttribute("RestoreDown")]
            RESTORE_DOWN = 17,
            [AliasesValueAttribute("RestoreUp")]
            RESTORE_UP = 18,
            [AliasesValueAttribute("ShowBand")]
            SHOW_BAND = 19,
            [AliasesValueAttribute("SystemAsterisk")]
            SYSTEM_ASTERISK = 20,
            [AliasesValueAttribute("SystemExclamation")]
            SYSTEM_EXCLAMATION = 21,
            [AliasesValueAttribute("SystemExit")]
            SYSTEM_EXIT = 22,
            [AliasesValueAttribute("SystemHand")]
            SYSTEM_HAND = 23,
            [AliasesValueAttribute("SystemNotification")]
            SYSTEM_NOTIFICATION = 24,
            [AliasesValueAttribute("SystemQuestion")]
            SYSTEM_QUESTION = 25,
            [AliasesValueAttribute("SystemStart")]
            SYSTEM_START = 26,
            [AliasesValueAttribute("WindowsLogoff")]
            WINDOWS_LOG_OFF = 27,
            [AliasesValueAttribute("WindowsLogon")]
            WINDOWS_LOG_ON = 28,
            [AliasesValueAttribute("WindowsUAC")]
            WINDOWS_UAC = 29
        }

    }
}
