namespace VeltaZa.Properties
{
	using System.Diagnostics;

	[System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
	[System.Diagnostics.DebuggerNonUserCodeAttribute()]
	internal class Resources
	{
		private static System.Resources.ResourceManager resourceMan;
		private static System.Globalization.CultureInfo resourceCulture;

		internal Resources()
		{
		}
		[System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
		internal static System.Resources.ResourceManager ResourceManager
		{
			get
			{
				if (object.ReferenceEquals(resourceMan, null))
				{
					resourceMan = new global::System.Resources.ResourceManager("VeltaZa.Properties.Resources", typeof(Resources).Assembly);
				}
				return resourceMan;
			}
		}
		[System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Advanced)]
		internal static System.Globalization.CultureInfo Culture
		{
			get
			{
				return resourceCulture;
			}
			set
			{
				resourceCulture = value;
			}
		}
		internal static string Home_Welcome_Message
		{
			get
			{
				return ResourceManager.GetString("Home_Welcome_Message", resourceCulture);
			}
		}

		internal static string Network_mapping_disk_not_exists_use_ip_retry
		{
			get
			{
				return ResourceManager.GetString("Network_mapping_disk_not_exists_use_ip_retry", resourceCulture);
			}
		}

		internal static string Network_mapping_disk_on_system_service_mode_cannot_use
		{
			get
			{
				return ResourceManager.GetString("Network_mapping_disk_on_system_service_mode_cannot_use", resourceCulture);
			}
		}

		internal static string Network_mapping_disk_on_system_service_mode_delete_and_recreate
		{
			get
			{
				return ResourceManager.GetString("Network_mapping_disk_on_system_service_mode_delete_and_recreate", resourceCulture);
			}
		}

		internal static string ServiceStartupFailure
		{
			get
			{
				return ResourceManager.GetString("ServiceStartupFailure", resourceCulture);
			}
		}
	}
}
