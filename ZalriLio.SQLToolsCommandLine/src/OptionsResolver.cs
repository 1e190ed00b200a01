/*
 * Builds an options value of type T from the "options" command-line parameter, leaving each name's
 * meaning to the subclass's ResolveOption. ResolveOptions picks a starting value, defaults or
 * empty, and folds every supplied name into it.
 */
using System;
using System.Collections;
using ZalriLio.Shared.Utils.CommandLine;

namespace ZalriLio.SQLToolsCommandLine
{
    public abstract class OptionsResolver<T>
    {
        protected delegate T OptionsGenerator();

        protected abstract void ResolveOption(string name, ref T options);
        
        protected T ResolveOptions(Parameters parms, OptionsGenerator defaultOptions, OptionsGenerator emptyOptions)
        {
            var options = parms["options"];
            string[] values = null;

            string single = options as string;
            IList list = options as IList;
            if (single != null)
                values = new[] { single };
            else if (list != null)
            {
                values = new string[list.Count];
                list.CopyTo(values, 0);
            }

            // No options parameter, or a single "Default" in any case, returns the defaults
            // without calling ResolveOption. A list such as ["Default", "X"] starts from the
            // defaults and still passes both names, "Default" included, to ResolveOption; ["X"]
            // alone starts from the empty options.
            if (values == null || string.Equals(single, "Default", StringComparison.InvariantCultureIgnoreCase))
                return defaultOptions();
            
            T resolved;
            if (Array.Exists(values, s => string.Equals(s, "Default", StringComparison.InvariantCultureIgnoreCase)))
            { 
                resolved = defaultOptions();
            }
            else
                resolved = emptyOptions();
            foreach (string individualValue in values)
            {
                ResolveOption(individualValue, ref resolved);
            }
            return resolved;
        }

        protected static bool TryParse<TEnum>(string optionName, out TEnum value)
            where TEnum : struct
        {
			Type type = typeof(TEnum);
            if (!type.IsEnum)
                throw new ArgumentException(type.FullName + " is not an enum type");

            try
            {
                // Matching ignores case; an unknown name returns false with the enum's zero value.
                value = (TEnum) Enum.Parse(type, optionName, true);
                return true;
            }
            catch (ArgumentException)
            {
                value = new TEnum();
                return false;
            }
        }
    }
}
