/*
 * Returns the alias string attached to a RegistrySoundPlayer.Aliases member through
 * AliasesValueAttribute, or string.Empty when the member has no such attribute.
 */
using System;

namespace Brimeto.Rw.Cylenix.Core.Media.Sounds
{
    public static class AliasesExtensions
    {
        public static string Value(this RegistrySoundPlayer.Aliases Alias) 
        {
            System.Type type = Alias.GetType();
            // A value with no named member, such as (Aliases)99, gives the name "99", so GetField
            // returns null and the next line throws.
            System.Reflection.FieldInfo fieldInfo = type.GetField(Alias.ToString());
            RegistrySoundPlayer.AliasesValueAttribute[] attribs = fieldInfo.GetCustomAttributes(typeof(RegistrySoundPlayer.AliasesValueAttribute), false) as RegistrySoundPlayer.AliasesValueAttribute[];
            if (attribs.Length > 0)
                return attribs[0].Value;
            return string.Empty;
        }
    }
}
