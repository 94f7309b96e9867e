/*
 * Keeps the server's purchase records of limited packages and tells whether another can be bought.
 * The records are replaced whole by server answers or read from NcPlayerPrefs, with LAST_TIME kept
 * as milliseconds since 1970.
 */
using System;
using System.Collections.Generic;
using BRIVABEX;

// how often the player has bought each limited package (MAX per all time, or per day when TIME is 1)
public class CMMyDataShopPackageInfos
{
	protected List<SHOP_PACKAGE_INFO> m_PackageList = new List<SHOP_PACKAGE_INFO>();

	public CMMyDataShopPackageInfos()
	{
	}

	public bool CanBuyAnother(int nPackageId)
	{
		SHOP_PACKAGE_INFO info = m_PackageList.Find(p => p.PACKAGE_ID == nPackageId);
		// A package with no record, or with MAX 0 or less, has no limit.
		if (info == null || info.MAX <= 0) return true;
		// Daily packages reset at local midnight. With MAX 3 and AMOUNT 3, a package last bought
		// yesterday gives true, and one bought today falls through to false.
		if (info.TIME == 1 && CMUtils.CreateByMillisecondsSinceEpoch(info.LAST_TIME) < DateTime.Today) return true;
		return info.AMOUNT < info.MAX;
	}

	public void OnResUserInfo(SHOP_PACKAGE_INFO[] packageList)
	{
		if (packageList == null) return;
		m_PackageList = new List<SHOP_PACKAGE_INFO>(packageList);
	}

	public void OnLoadProfile()
	{
		m_PackageList.Clear();
		for (int i = 0; ; i++)
		{
			int nId = NcPlayerPrefs.GetInt("m_MyPlayerShopPackageList_Id_" + i, 0);
			if (nId == 0) break;
			SHOP_PACKAGE_INFO info = new SHOP_PACKAGE_INFO();
			info.PACKAGE_ID = nId;
			info.TIME = NcPlayerPrefs.GetInt("m_MyPlayerShopPackageList_Time_" + i, 0);
			info.MAX = NcPlayerPrefs.GetInt("m_MyPlayerShopPackageList_Max_" + i, 0);
			info.AMOUNT = NcPlayerPrefs.GetInt("m_MyPlayerShopPackageList_Amount_" + i, 0);
			info.LAST_TIME = NcPlayerPrefs.GetLong("m_MyPlayerShopPackageList_LastTime_" + i, 0);
			m_PackageList.Add(info);
		}
	}

	public void OnSaveProfile()
	{
		for (int i = 0; i < m_PackageList.Count; i++)
		{
			SHOP_PACKAGE_INFO info = m_PackageList[i];
			NcPlayerPrefs.SetInt("m_MyPlayerShopPackageList_Id_" + i, info.PACKAGE_ID);
			NcPlayerPrefs.SetInt("m_MyPlayerShopPackageList_Time_" + i, info.TIME);
			NcPlayerPrefs.SetInt("m_MyPlayerShopPackageList_Max_" + i, info.MAX);
			NcPlayerPrefs.SetInt("m_MyPlayerShopPackageList_Amount_" + i, info.AMOUNT);
			NcPlayerPrefs.SetLong("m_MyPlayerShopPackageList_LastTime_" + i, info.LAST_TIME);
		}
		// ID 0 after the last record ends the list on load.
		NcPlayerPrefs.SetInt("m_MyPlayerShopPackageList_Id_" + m_PackageList.Count, 0);
	}
}
