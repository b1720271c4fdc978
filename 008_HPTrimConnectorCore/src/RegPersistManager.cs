using DmsNetCommon;

namespace HPTrimConnectorCore
{
	/// <summary>
	/// The connector's own values, under its ProgId key in the user's part of the registry.
	/// </summary>
	public class RegPersistManager : RegistrySettings
	{
		public RegPersistManager() : base(Connector.GetProgId(typeof(Connector))) { }

		public string GetString(string name, string defValue)
		{
			return RegistryHome().GetValue(name, defValue) as string ?? defValue;
		}

		public void SetString(string name, string value)
		{
			RegistryHome().SetValue(name, value);
		}
	}
}
