/*
 * Loads the upgrade tables for missile, shield and support items from JSON text assets under
 * Resources/Json/Item when Start runs, and stores each in a public field. Each table is a wrapper
 * holding a list of per-level entries under the key upgrade. Each loader catches and logs its own
 * failure, so one missing file does not stop the others.
 */
using System.Collections.Generic;
using UnityEngine;

public class LoadJsonUpgradeItem : MonoBehaviour
{
    public static LoadJsonUpgradeItem instance;
    public UpgradeMissile upgradeMissile;
    public UpgradeSupport upgradeSupport;
    public UpgradeShield upgradeShield;

    private void Awake()
    {
        // Unconditional: each newly woken copy overwrites the reference, and every copy is kept
        // alive across scene loads.
        instance = this;
        DontDestroyOnLoad(gameObject);

    }
    void Start()
    {
        // Only the missile field gets a fresh empty object before loading. A failed missile load
        // therefore leaves that empty object, whose upgrade list is null. Failed shield or support
        // loads leave those fields at whatever they held before.
        upgradeMissile = new UpgradeMissile();

        LoadUpgradeMissile();
        LoadUpgradeShield();
        LoadUpgradeSupport();
    }
    private void LoadUpgradeMissile()
    {
        try
        {
            string textInfo = Resources.Load<TextAsset>("Json/Item/ItemMissile").text;

            upgradeMissile = Newtonsoft.Json.JsonConvert.DeserializeObject<UpgradeMissile>(textInfo);
        }
        catch (System.Exception e)
        {
            Debug.Log(e.ToString());
        }
    }
    private void LoadUpgradeShield()
    {
        try
        {
            string textInfo = Resources.Load<TextAsset>("Json/Item/ItemShield").text;

            upgradeShield = Newtonsoft.Json.JsonConvert.DeserializeObject<UpgradeShield>(textInfo);
        }
        catch (System.Exception e)
        {
            Debug.Log(e.ToString());
        }
    }
    private void LoadUpgradeSupport()
    {
        try
        {
            string textInfo = Resources.Load<TextAsset>("Json/Item/ItemSupport").text;

            upgradeSupport = Newtonsoft.Json.JsonConvert.DeserializeObject<UpgradeSupport>(textInfo);
        }
        catch (System.Exception e)
        {
            Debug.Log(e.ToString());
        }

    }

    /// <summary>
    /// One level of the missile upgrade table, matched to JSON keys by property name.
    /// </summary>
    [System.Serializable]
    public class Missile
    {
        public string upgrade { get; set; }
        public int cost { get; set; }
        public int attack { get; set; }
        public int speed { get; set; }
        public int number { get; set; }
    }
    [System.Serializable]
    public class UpgradeMissile
    {
        public bool isReaded { get; set; }
        public List<Missile> upgrade { get; set; }
    }


    [System.Serializable]
    public class Support
    {
        public string upgrade { get; set; }
        public int cost { get; set; }
        public int attack { get; set; }
        public float speed { get; set; }
        public int duration { get; set; }
    }
    [System.Serializable]
    public class UpgradeSupport
    {
        public bool isReaded { get; set; }
        public List<Support> upgrade { get; set; }
    }



    [System.Serializable]
    public class Shield
    {
        public string upgrade { get; set; }
        public int cost { get; set; }
        public int defend { get; set; }
        public int duration { get; set; }
    }
    [System.Serializable]
    public class UpgradeShield
    {
        public bool isReaded { get; set; }
        public List<Shield> upgrade { get; set; }
    }




}
