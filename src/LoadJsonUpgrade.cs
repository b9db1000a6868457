/*
 * Loads plane upgrade data and daily mission tables from JSON text assets under Resources, then
 * answers lookups about one plane at a time. Start creates the three summary lists and twelve
 * empty PlaneInfo objects, runs the twelve plane loaders in order, then the two mission loaders,
 * and finally raises Constants.isLoadData. Each loader catches and logs its own failure, so the
 * flag is raised even when some data is missing. Most lookups switch on
 * Constants.currentPlane.Value (1 to 12) and read the matching field; NumberUpgradePlane takes the
 * plane number as an argument instead. A number outside 1 to 12 falls through every case and
 * yields 0 or an empty list.
 */
using System.Collections.Generic;
using UnityEngine;
public class LoadJsonUpgrade : MonoBehaviour
{
    /// <summary>
    /// Shared access point set by the first Awake; later copies destroy their own GameObject rather
    /// than replace this reference.
    /// </summary>
    public static LoadJsonUpgrade instance;

    /// <summary>
    /// One deserialized PlaneInfo per plane number; field planeN is the one read by switch case N
    /// in every lookup below.
    /// </summary>
    public PlaneInfo plane1;
    public PlaneInfo plane2;
    public PlaneInfo plane3;
    public PlaneInfo plane4;
    public PlaneInfo plane5;
    public PlaneInfo plane6;
    public PlaneInfo plane7;
    public PlaneInfo plane8;
    public PlaneInfo plane9;
    public PlaneInfo plane10;
    public PlaneInfo plane11;
    public PlaneInfo plane12;

    /// <summary>
    /// Parallel summary lists filled by the loaders in plane order. detail[i], cost[i] and
    /// namePlane[i] describe the same plane, because a loader adds to all three or, if it fails
    /// first, to none. Index i is plane i+1 only while every earlier loader succeeded; one failure
    /// shifts all later planes down by one.
    /// </summary>
    public List<string> detail;
    public List<float> cost;
    public List<string> namePlane;

    private void Awake()
    {
        // The first object to wake claims the reference; any later copy is destroyed, so lookups
        // through instance keep reading the first copy's data.
        if (instance == null)
        {
            instance = this;
        }
        else
        {
            Destroy(gameObject);
        }

        // Reached on both branches, so this object is kept across scene loads and the loaded data
        // stays available after a scene change.
        DontDestroyOnLoad(gameObject);

    }

    // Start is called before the first frame update
    void Start()
    {
        // The lists must exist before the loaders run, since each loader appends to them.
        // Recreating them here also drops any entries that were set in the Inspector.
        namePlane = new List<string>();
        detail = new List<string>();
        cost = new List<float>();

        // Empty placeholders: if a loader throws before assigning, its field keeps this object.
        // Its rank, stageFindCard and upgrade lists are null, so later lookups on that plane throw
        // a NullReferenceException.
        plane1 = new PlaneInfo();
        plane2 = new PlaneInfo();
        plane3 = new PlaneInfo();
        plane4 = new PlaneInfo();
        plane5 = new PlaneInfo();
        plane6 = new PlaneInfo();
        plane7 = new PlaneInfo();
        plane8 = new PlaneInfo();
        plane9 = new PlaneInfo();
        plane10 = new PlaneInfo();
        plane11 = new PlaneInfo();
        plane12 = new PlaneInfo();

        // Call order fixes the summary list order: Plane1 is loaded first so its entries land at
        // index 0, Plane2 at index 1, and so on up to Plane12.
        LoadDataUpgrade1();
        LoadDataUpgrade2();
        LoadDataUpgrade3();
        LoadDataUpgrade4();
        LoadDataUpgrade5();
        LoadDataUpgrade6();
        LoadDataUpgrade7();
        LoadDataUpgrade8();
        LoadDataUpgrade9();
        LoadDataUpgrade10();
        LoadDataUpgrade11();
        LoadDataUpgrade12();


        LoadDailyMissionData();
        LoadDailyMissionRewardData();


        // Set only after every loader has returned, whether or not any logged an error. Code that
        // reads this flag can rely on loading having finished, but not on every file having been
        // present.
        Constants.isLoadData = true;
    }
    /// <summary>
    /// Reads Resources/Json/Plane/Plane1, deserializes it with Newtonsoft.Json and appends its
    /// detail, cost and name to the summary lists. If the asset is absent, Resources.Load returns
    /// null and reading .text throws. That exception, like a parse error, is caught and logged, and
    /// plane1 and the lists are left unchanged. Each call appends, so calling it again after Start
    /// adds a second entry for the same plane. LoadDataUpgrade2 to LoadDataUpgrade12 repeat these
    /// steps for Plane2 to Plane12 and their own fields.
    /// </summary>
    public void LoadDataUpgrade1()
    {
        try
        {
            string textPlane = Resources.Load<TextAsset>("Json/Plane/Plane1").text;

            plane1 = Newtonsoft.Json.JsonConvert.DeserializeObject<PlaneInfo>(textPlane);
            detail.Add(plane1.detail);
            cost.Add(plane1.cost);
            namePlane.Add(plane1.name);

        }
        catch (System.Exception e)
        {
            Debug.Log(e.ToString());


        }
    }
    public void LoadDataUpgrade2()
    {
        try
        {
            string textPlane = Resources.Load<TextAsset>("Json/Plane/Plane2").text;

            plane2 = Newtonsoft.Json.JsonConvert.DeserializeObject<PlaneInfo>(textPlane);
            detail.Add(plane2.detail);
            cost.Add(plane2.cost);
            namePlane.Add(plane2.name);

        }
        catch (System.Exception e)
        {
            Debug.Log(e.ToString());


        }
    }
    public void LoadDataUpgrade3()
    {
        try
        {
            string textPlane = Resources.Load<TextAsset>("Json/Plane/Plane3").text;

            plane3 = Newtonsoft.Json.JsonConvert.DeserializeObject<PlaneInfo>(textPlane);
            detail.Add(plane3.detail);
            cost.Add(plane3.cost);
            namePlane.Add(plane3.name);
        }
        catch (System.Exception e)
        {
            Debug.Log(e.ToString());

        }
    }
    public void LoadDataUpgrade4()
    {
        try
        {
            string textPlane = Resources.Load<TextAsset>("Json/Plane/Plane4").text;

            plane4 = Newtonsoft.Json.JsonConvert.DeserializeObject<PlaneInfo>(textPlane);
            detail.Add(plane4.detail);
            cost.Add(plane4.cost);
            namePlane.Add(plane4.name);
        }
        catch (System.Exception e)
        {
            Debug.Log(e.ToString());

        }
    }
    public void LoadDataUpgrade5()
    {
        try
        {
            string textPlane = Resources.Load<TextAsset>("Json/Plane/Plane5").text;

            plane5 = Newtonsoft.Json.JsonConvert.DeserializeObject<PlaneInfo>(textPlane);
            detail.Add(plane5.detail);
            cost.Add(plane5.cost);
            namePlane.Add(plane5.name);
        }
        catch (System.Exception e)
        {
            Debug.Log(e.ToString());

        }
    }
    public void LoadDataUpgrade6()
    {
        try
        {
            string textPlane = Resources.Load<TextAsset>("Json/Plane/Plane6").text;

            plane6 = Newtonsoft.Json.JsonConvert.DeserializeObject<PlaneInfo>(textPlane);
            detail.Add(plane6.detail);
            cost.Add(plane6.cost);
            namePlane.Add(plane6.name);
        }
        catch (System.Exception e)
        {
            Debug.Log(e.ToString());

        }
    }
    public void LoadDataUpgrade7()
    {
        try
        {
            string textPlane = Resources.Load<TextAsset>("Json/Plane/Plane7").text;

            plane7 = Newtonsoft.Json.JsonConvert.DeserializeObject<PlaneInfo>(textPlane);
            detail.Add(plane7.detail);
            cost.Add(plane7.cost);
            namePlane.Add(plane7.name);
        }
        catch (System.Exception e)
        {
            Debug.Log(e.ToString());

        }
    }
    public void LoadDataUpgrade8()
    {
        try
        {
            string textPlane = Resources.Load<TextAsset>("Json/Plane/Plane8").text;

            plane8 = Newtonsoft.Json.JsonConvert.DeserializeObject<PlaneInfo>(textPlane);
            detail.Add(plane8.detail);
            cost.Add(plane8.cost);
            namePlane.Add(plane8.name);
        }
        catch (System.Exception e)
        {
            Debug.Log(e.ToString());

        }
    }
    public void LoadDataUpgrade9()
    {
        try
        {
            string textPlane = Resources.Load<TextAsset>("Json/Plane/Plane9").text;

            plane9 = Newtonsoft.Json.JsonConvert.DeserializeObject<PlaneInfo>(textPlane);
            detail.Add(plane9.detail);
            cost.Add(plane9.cost);
            namePlane.Add(plane9.name);
        }
        catch (System.Exception e)
        {
            Debug.Log(e.ToString());

        }
    }
    public void LoadDataUpgrade10()
    {
        try
        {
            string textPlane = Resources.Load<TextAsset>("Json/Plane/Plane10").text;

            plane10 = Newtonsoft.Json.JsonConvert.DeserializeObject<PlaneInfo>(textPlane);
            detail.Add(plane10.detail);
            cost.Add(plane10.cost);
            namePlane.Add(plane10.name);
        }
        catch (System.Exception e)
        {
            Debug.Log(e.ToString());

        }
    }
    public void LoadDataUpgrade11()
    {
        try
        {
            string textPlane = Resources.Load<TextAsset>("Json/Plane/Plane11").text;

            plane11 = Newtonsoft.Json.JsonConvert.DeserializeObject<PlaneInfo>(textPlane);
            detail.Add(plane11.detail);
            cost.Add(plane11.cost);
            namePlane.Add(plane11.name);
        }
        catch (System.Exception e)
        {
            Debug.Log(e.ToString());

        }
    }
    public void LoadDataUpgrade12()
    {
        try
        {
            string textPlane = Resources.Load<TextAsset>("Json/Plane/Plane12").text;

            plane12 = Newtonsoft.Json.JsonConvert.DeserializeObject<PlaneInfo>(textPlane);
            detail.Add(plane12.detail);
            cost.Add(plane12.cost);
            namePlane.Add(plane12.name);
        }
        catch (System.Exception e)
        {
            Debug.Log(e.ToString());

        }
    }
    /// <summary>
    /// Replaces Constants.dailyMissionTempList with the array parsed from
    /// Resources/Json/DailyMission. On a missing asset or a parse error, the exception is logged
    /// and the list keeps its previous value.
    /// </summary>
    private void LoadDailyMissionData()
    {
        try
        {
            string textMissionInfo = Resources.Load<TextAsset>("Json/DailyMission").text;

            Constants.dailyMissionTempList = Newtonsoft.Json.JsonConvert.DeserializeObject<DailyMissionTemplate[]>(textMissionInfo);

        }
        catch (System.Exception e)
        {
            Debug.Log(e.ToString());
        }
    }
    /// <summary>
    /// Same pattern for Resources/Json/DailyMissionReward, filling
    /// Constants.dailyMissionRewardTempList. A failure is logged and leaves the previous value in
    /// place.
    /// </summary>
    private void LoadDailyMissionRewardData()
    {
        try
        {
            string textMissionRewardInfo = Resources.Load<TextAsset>("Json/DailyMissionReward").text;

            Constants.dailyMissionRewardTempList = Newtonsoft.Json.JsonConvert.DeserializeObject<DailyMissionRewardTempalte[]>(textMissionRewardInfo);

        }
        catch (System.Exception e)
        {
            Debug.Log(e.ToString());
        }
    }
    /// <summary>
    /// Returns how many upgrade levels the given plane defines, which is the Count of its upgrade
    /// list. Unlike the lookups below, the plane number is a parameter, and the fields are read
    /// through instance rather than this. Numbers outside 1 to 12 give 0.
    /// </summary>
    public int NumberUpgradePlane(int currentPlaneSelect)
    {
        int numberupgrade = 0;
        switch (currentPlaneSelect)
        {
            case 1:
                numberupgrade = instance.plane1.upgrade.Count;
                break;
            case 2:
                numberupgrade = instance.plane2.upgrade.Count;
                break;
            case 3:
                numberupgrade = instance.plane3.upgrade.Count;
                break;
            case 4:
                numberupgrade = instance.plane4.upgrade.Count;
                break;
            case 5:
                numberupgrade = instance.plane5.upgrade.Count;
                break;
            case 6:
                numberupgrade = instance.plane6.upgrade.Count;
                break;
            case 7:
                numberupgrade = instance.plane7.upgrade.Count;
                break;
            case 8:
                numberupgrade = instance.plane8.upgrade.Count;
                break;
            case 9:
                numberupgrade = instance.plane9.upgrade.Count;
                break;
            case 10:
                numberupgrade = instance.plane10.upgrade.Count;
                break;
            case 11:
                numberupgrade = instance.plane11.upgrade.Count;
                break;
            case 12:
                numberupgrade = instance.plane12.upgrade.Count;
                break;
        }
        return numberupgrade;
    }
    /// <summary>
    /// Returns cardRequire from the current plane's rank list at the zero-based index levelRank.
    /// For example, levelRank 0 reads the first rank entry. An index at or beyond the list's Count
    /// throws ArgumentOutOfRangeException. A plane number outside 1 to 12 gives 0.
    /// </summary>
    public int GetCardRequireByPlane(int levelRank)
    {
        int require = 0;
        switch (Constants.currentPlane.Value)
        {
            case 1:
                require = this.plane1.rank[levelRank].cardRequire;
                break;
            case 2:
                require = this.plane2.rank[levelRank].cardRequire;
                break;
            case 3:
                require = this.plane3.rank[levelRank].cardRequire;
                break;
            case 4:
                require = this.plane4.rank[levelRank].cardRequire;
                break;
            case 5:
                require = this.plane5.rank[levelRank].cardRequire;
                break;
            case 6:
                require = this.plane6.rank[levelRank].cardRequire;
                break;
            case 7:
                require = this.plane7.rank[levelRank].cardRequire;
                break;
            case 8:
                require = this.plane8.rank[levelRank].cardRequire;
                break;
            case 9:
                require = this.plane9.rank[levelRank].cardRequire;
                break;
            case 10:
                require = this.plane10.rank[levelRank].cardRequire;
                break;
            case 11:
                require = this.plane11.rank[levelRank].cardRequire;
                break;
            case 12:
                require = this.plane12.rank[levelRank].cardRequire;
                break;
        }
        return require;
    }
    /// <summary>
    /// Returns the current plane's rank list itself, not a copy, so a caller that edits it changes
    /// the loaded data for the rest of the session.
    /// </summary>
    public List<UpgradeRank> GetRankContent()
    {
        // This new list is only what callers receive when the plane number is outside 1 to 12;
        // every matching case replaces it.
        List<UpgradeRank> listReturn = new List<UpgradeRank>();
        switch (Constants.currentPlane.Value)
        {
            case 1:
                listReturn = this.plane1.rank;
                break;
            case 2:
                listReturn = this.plane2.rank;
                break;
            case 3:
                listReturn = this.plane3.rank;
                break;
            case 4:
                listReturn = this.plane4.rank;
                break;
            case 5:
                listReturn = this.plane5.rank;
                break;
            case 6:
                listReturn = this.plane6.rank;
                break;
            case 7:
                listReturn = this.plane7.rank;
                break;
            case 8:
                listReturn = this.plane8.rank;
                break;
            case 9:
                listReturn = this.plane9.rank;
                break;
            case 10:
                listReturn = this.plane10.rank;
                break;
            case 11:
                listReturn = this.plane11.rank;
                break;
            case 12:
                listReturn = this.plane12.rank;
                break;
        }
        return listReturn;
    }
    /// <summary>
    /// The level is one-based: level 1 reads upgrade[0] and level 3 reads upgrade[2]. Level 0 or
    /// below, or a level above the number of upgrade entries, throws ArgumentOutOfRangeException. A
    /// plane number outside 1 to 12 gives 0 without touching any list.
    /// </summary>
    public int GetEnergyPlaneByLevel(int level)
    {
        int energy = 0;
        switch (Constants.currentPlane.Value)
        {
            case 1:
                energy = this.plane1.upgrade[level - 1].energy;
                break;
            case 2:
                energy = this.plane2.upgrade[level - 1].energy;
                break;
            case 3:
                energy = this.plane3.upgrade[level - 1].energy;
                break;
            case 4:
                energy = this.plane4.upgrade[level - 1].energy;
                break;
            case 5:
                energy = this.plane5.upgrade[level - 1].energy;
                break;
            case 6:
                energy = this.plane6.upgrade[level - 1].energy;
                break;
            case 7:
                energy = this.plane7.upgrade[level - 1].energy;
                break;
            case 8:
                energy = this.plane8.upgrade[level - 1].energy;
                break;
            case 9:
                energy = this.plane9.upgrade[level - 1].energy;
                break;
            case 10:
                energy = this.plane10.upgrade[level - 1].energy;
                break;
            case 11:
                energy = this.plane11.upgrade[level - 1].energy;
                break;
            case 12:
                energy = this.plane12.upgrade[level - 1].energy;
                break;
        }
        return energy;
    }
    /// <summary>
    /// Uses the same one-based indexing as GetEnergyPlaneByLevel, but returns attack. For example,
    /// level 2 with current plane 4 reads plane4.upgrade[1].attack.
    /// </summary>
    public int GetAttackPlaneByLevel(int level)
    {
        int attack = 0;
        switch (Constants.currentPlane.Value)
        {
            case 1:
                attack = this.plane1.upgrade[level - 1].attack;
                break;
            case 2:
                attack = this.plane2.upgrade[level - 1].attack;
                break;
            case 3:
                attack = this.plane3.upgrade[level - 1].attack;
                break;
            case 4:
                attack = this.plane4.upgrade[level - 1].attack;
                break;
            case 5:
                attack = this.plane5.upgrade[level - 1].attack;
                break;
            case 6:
                attack = this.plane6.upgrade[level - 1].attack;
                break;
            case 7:
                attack = this.plane7.upgrade[level - 1].attack;
                break;
            case 8:
                attack = this.plane8.upgrade[level - 1].attack;
                break;
            case 9:
                attack = this.plane9.upgrade[level - 1].attack;
                break;
            case 10:
                attack = this.plane10.upgrade[level - 1].attack;
                break;
            case 11:
                attack = this.plane11.upgrade[level - 1].attack;
                break;
            case 12:
                attack = this.plane12.upgrade[level - 1].attack;
                break;
        }
        return attack;
    }
    /// <summary>
    /// Defend counterpart of the two level lookups above. Level 1 reads upgrade[0].defend, and
    /// out-of-range levels throw in the same way.
    /// </summary>
    public int GetDefendPlaneByLevel(int level)
    {
        int defend = 0;
        switch (Constants.currentPlane.Value)
        {
            case 1:
                defend = this.plane1.upgrade[level - 1].defend;
                break;
            case 2:
                defend = this.plane2.upgrade[level - 1].defend;
                break;
            case 3:
                defend = this.plane3.upgrade[level - 1].defend;
                break;
            case 4:
                defend = this.plane4.upgrade[level - 1].defend;
                break;
            case 5:
                defend = this.plane5.upgrade[level - 1].defend;
                break;
            case 6:
                defend = this.plane6.upgrade[level - 1].defend;
                break;
            case 7:
                defend = this.plane7.upgrade[level - 1].defend;
                break;
            case 8:
                defend = this.plane8.upgrade[level - 1].defend;
                break;
            case 9:
                defend = this.plane9.upgrade[level - 1].defend;
                break;
            case 10:
                defend = this.plane10.upgrade[level - 1].defend;
                break;
            case 11:
                defend = this.plane11.upgrade[level - 1].defend;
                break;
            case 12:
                defend = this.plane12.upgrade[level - 1].defend;
                break;
        }
        return defend;
    }
    /// <summary>
    /// Copies the current plane's stageFindCard entries into a new list, so callers can change the
    /// result without touching the loaded data. A plane number outside 1 to 12 yields an empty
    /// list.
    /// </summary>
    public List<int> GetListStageFindCard()
    {
        List<int> stageReturn = new List<int>();
        switch (Constants.currentPlane.Value)
        {
            case 1:
                for (int i = 0; i < this.plane1.stageFindCard.Count; i++)
                {
                    stageReturn.Add(plane1.stageFindCard[i]);
                }
                break;
            case 2:
                for (int i = 0; i < this.plane2.stageFindCard.Count; i++)
                {
                    stageReturn.Add(plane2.stageFindCard[i]);
                }
                break;
            case 3:
                for (int i = 0; i < this.plane3.stageFindCard.Count; i++)
                {
                    stageReturn.Add(plane3.stageFindCard[i]);
                }
                break;
            case 4:
                for (int i = 0; i < this.plane4.stageFindCard.Count; i++)
                {
                    stageReturn.Add(plane4.stageFindCard[i]);
                }
                break;
            case 5:
                for (int i = 0; i < this.plane5.stageFindCard.Count; i++)
                {
                    stageReturn.Add(plane5.stageFindCard[i]);
                }
                break;
            case 6:
                for (int i = 0; i < this.plane6.stageFindCard.Count; i++)
                {
                    stageReturn.Add(plane6.stageFindCard[i]);
                }
                break;
            case 7:
                for (int i = 0; i < this.plane7.stageFindCard.Count; i++)
                {
                    stageReturn.Add(plane7.stageFindCard[i]);
                }
                break;
            case 8:
                for (int i = 0; i < this.plane8.stageFindCard.Count; i++)
                {
                    stageReturn.Add(plane8.stageFindCard[i]);
                }
                break;
            case 9:
                for (int i = 0; i < this.plane9.stageFindCard.Count; i++)
                {
                    stageReturn.Add(plane9.stageFindCard[i]);
                }
                break;
            case 10:
                for (int i = 0; i < this.plane10.stageFindCard.Count; i++)
                {
                    stageReturn.Add(plane10.stageFindCard[i]);
                }
                break;
            case 11:
                for (int i = 0; i < this.plane11.stageFindCard.Count; i++)
                {
                    stageReturn.Add(plane11.stageFindCard[i]);
                }
                break;
            case 12:
                for (int i = 0; i < this.plane12.stageFindCard.Count; i++)
                {
                    stageReturn.Add(plane12.stageFindCard[i]);
                }
                break;
        }
        return stageReturn;
    }
}

/// <summary>
/// One row of a plane's upgrade table. Newtonsoft fills these properties from JSON keys of the same
/// names, and the level lookups above read energy, attack and defend from it.
/// </summary>
[System.Serializable]
public class Upgrade
{
    public string upgrade
    {
        get;
        set;
    }
    public int attack
    {
        get;
        set;
    }

    public int defend
    {
        get;
        set;
    }
    public int energy
    {
        get;
        set;
    }
    public float speed
    {
        get;
        set;
    }
    public int gold
    {
        get;
        set;
    }

    public int crystal
    {
        get;
        set;
    }
}
/// <summary>
/// Holds everything loaded for one plane from its JSON file. rank, stageFindCard and upgrade stay
/// null unless the file supplies them, and the lookup methods index them without checking.
/// </summary>
[System.Serializable]
public class PlaneInfo
{
    public bool isReaded { get; set; }
    public float cost { get; set; }
    public string detail { get; set; }
    public string name { get; set; }
    public List<UpgradeRank> rank { get; set; }
    public List<int> stageFindCard { get; set; }
    public List<Upgrade> upgrade { get; set; }
}
/// <summary>
/// One entry of a plane's rank list. GetCardRequireByPlane reads cardRequire by zero-based
/// position, and GetRankContent hands out the whole list.
/// </summary>
[System.Serializable]
public class UpgradeRank
{
    public int numberTier
    {
        get;
        set;
    }
    public int cardRequire
    {
        get;
        set;
    }
    public string content
    {
        get;
        set;
    }
    public float value
    {
        get;
        set;
    }
    public float time
    {
        get;
        set;
    }
    public float cooldown
    {
        get;
        set;
    }
}
