/*
 * Looks up localized strings and objects in the "System.Web" resources of the assembly that holds
 * WebControl, through one shared SR instance. GetLoader creates that instance on first use.
 * GetString can also format the looked-up text with arguments.
 */
using System;
using System.Globalization;
using System.Resources;
using System.Threading;
using System.Web.UI.WebControls;

namespace AlriDor.WebControls
{
	internal class SR
    {
		private static SR loader;

		private ResourceManager resources;

		private static CultureInfo Culture {
			// A null culture makes ResourceManager use the current thread's UI culture.
			get { return null; }
		}

		public static ResourceManager Resources {
			get { return GetLoader().resources; }
		}

		internal SR()
        {
			resources = new ResourceManager("System.Web", typeof(WebControl).Assembly);
		}

        private static SR GetLoader()
        {
            if (loader == null)
            {
                SR sr = new SR();
                // Racing threads may each build an SR, but CompareExchange keeps only the first
                // one stored; the others are dropped.
                Interlocked.CompareExchange(ref loader, sr, null);
            }
            return loader;
        }

        public static object GetObject(string name)
        {
            SR sr = GetLoader();

            if (sr == null)
            {
                return null;
            }

            return sr.resources.GetObject(name, Culture);
        }

        public static string GetString(string name, params object[] args)
        {
            SR sr = GetLoader();
            if (sr == null)
                return (null);

            string res = sr.resources.GetString(name, Culture);


            if (args != null && args.Length > 0)
            {
                for (int i = 0; i < args.Length; i++)
                {
                    string value = args[i] as string;
                    // Longer strings are cut to 1021 characters plus "...", which is exactly 1024.
                    // The change is written into the caller's args array.
                    if (value != null && value.Length > 1024)
                        args[i] = value.Substring(0, 1021) + "...";
                }

                return String.Format(CultureInfo.CurrentCulture, res, args);
            }
            else
            {
                return res;
            }
        }

        public static string GetString(string name)
        {
            SR sr = GetLoader();
            if (sr == null)
                return (null);
            return sr.resources.GetString(name, Culture);
        }

        public static string GetString(string name, out bool usedFallback)
        {
            // usedFallback is always false.
            usedFallback = false;
            return GetString(name);
        }
    }
}
