/*
 * Holds multiple-data rows whose only unique key is client_ip, with an empty owner key. The
 * parameterless constructor chains to the four-argument one, passing empty strings, so no property
 * starts as null.
 */
namespace CommonDataClass
{
	public sealed class DC_CLIENT_REDIRECT_INFO : DataClassRoot
	{
		public string client_ip { get; set; }
		public string hostname { get; set; }
		public string patch_version { get; set; }
		public string patch_server_hostname { get; set; }

		public DC_CLIENT_REDIRECT_INFO()
			: this("", "", "", "")
		{
		}

		public DC_CLIENT_REDIRECT_INFO(string client_ip_, string hostname_, string patchVersion_, string patchServerHostname_)
		{
			this.client_ip = client_ip_;
			this.hostname = hostname_;
			this.patch_version = patchVersion_;
			this.patch_server_hostname = patchServerHostname_;
		}

		public override object GetUniqueKey()
		{
			return this.client_ip;
		}

		public override object GetOwnerKey()
		{
			return "";
		}

		public override bool GetIsMultipleData()
		{
			return true;
		}
	}
}
