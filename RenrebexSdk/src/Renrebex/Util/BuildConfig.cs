namespace Renrebex.Util
{
	public static class BuildConfig
	{
		//! Indicates whether this is a DEVEL/STAGING build.
		public static bool IsDevel { 
			get { 
				#if PLATFORM_DEVEL
				return true;
				#else
				return false;
				#endif
			} 
		}

		//! Indicates whether this is a PROD/MODEL build.
		public static bool IsProd {
			get { 
				#if PLATFORM_PROD
				return true;
				#else
				return false;
				#endif
			}
		}

		//! Indicates whether this is a RELEASE build.
		public static bool IsRelease {
			get {
				return !IsProdOrDevel;
			}
		}

		//! Indicates whether this is a DEVEL/STAGING or PROD/MODEL build.
		public static bool IsProdOrDevel {
			get { 
				return IsDevel || IsProd; 
			}
		}
	}
}
