/*
 * Keeps four package-offer switches. A server response overwrites them, and they are saved to and
 * loaded from NcPlayerPrefs under keys made of "serverconfig_", then "packageoption_", then the
 * field name. Each Is...Open method treats any nonzero value as open.
 */
using UnityEngine;

public class CMServerConfig
{
    private string Prefix = "serverconfig_";

    public PackageOption packageOption = new PackageOption();

    public void OnServerResponse(RespServerConfig resp)
    {
        packageOption.OnServerResponse(resp);
    }

    public void OnSaveProfile()
    {
        packageOption.OnSaveProfile(Prefix);
    }

    public void OnLoadProfile()
    {
        packageOption.OnLoadProfile(Prefix);
    }

    /// <summary>
    /// 상품에 관련되어 있는 ServerConfig
    /// </summary>
    public class PackageOption
    {
        private int unlimitPlayState = 0;
        private int payCheapState = 0;
        private int cheapManState = 0;
        private int timeLimitBuyState = 0;

        public bool IsUnlimitPlayOpen()
        {
            return unlimitPlayState != 0;
        }

        public bool IsPayCheapOpen()
        {
            return payCheapState != 0;
        }

        public bool IsCheapManOpen()
        {
            return cheapManState != 0;
        }

        public bool IsTimeLimitBuyOpen()
        {
            return timeLimitBuyState != 0;
        }

        public void OnServerResponse(RespServerConfig resp)
        {
            // Values are copied exactly as given, so the server decides openness: 0 closes an
            // offer and any other number opens it.
            unlimitPlayState = resp.data.PackageUnlimitPlay;
            payCheapState = resp.data.PackagePayCheap;
            cheapManState = resp.data.PackageCheapMan;
            timeLimitBuyState = resp.data.PackageTimeLimit;
        }

        public void OnSaveProfile(string prefix)
        {
            // The parameter is a local copy, so appending here leaves CMServerConfig.Prefix
            // unchanged. Keys come out like "serverconfig_packageoption_payCheapState".
            prefix += "packageoption_";

            NcPlayerPrefs.SetInt(prefix + "unlimitPlayState", unlimitPlayState);
            NcPlayerPrefs.SetInt(prefix + "payCheapState", payCheapState);
            NcPlayerPrefs.SetInt(prefix + "cheapManState", cheapManState);
            NcPlayerPrefs.SetInt(prefix + "timeLimitBuyState", timeLimitBuyState);
        }

        public void OnLoadProfile(string prefix)
        {
            prefix += "packageoption_";

            // Missing keys load as 0, so an offer reads as closed until a value has been saved.
            unlimitPlayState = NcPlayerPrefs.GetInt(prefix + "unlimitPlayState", 0);
            payCheapState = NcPlayerPrefs.GetInt(prefix + "payCheapState", 0);
            cheapManState = NcPlayerPrefs.GetInt(prefix + "cheapManState", 0);
            timeLimitBuyState = NcPlayerPrefs.GetInt(prefix + "timeLimitBuyState", 0);
        }
    }
}
