/*
 * Sets up the scene for the current level. Awake stores the singleton, reads the level from
 * Constants and turns on one themed backdrop per level band, sometimes with rain. Start runs after
 * Awake, so level is already set when it loads enemy data and chooses the old or new wave manager
 * and path list for LoadJson.
 */
using UnityEngine;

public class MapControll : MonoBehaviour {

	public static MapControll instance;

	public GameObject machine;
	public GameObject darkSky;
	public GameObject jungle;
	public GameObject volcano;
	public GameObject meadow;
	public GameObject meadowSup1;
	public GameObject meadowSup2;
	public GameObject desert;
	public GameObject galaxy;
	public GameObject sea;

    public GameObject rainEffect;
    public GameObject rainEffect2;

    public GameObject waveManager;
    public GameObject waveManagerNew;

	public GameObject pathList;
	public GameObject pathListNew;

	public int level;

	private void Awake(){
		instance = this;
		level = (int)Constants.currentLevel;
		
		// Levels outside 1 to 60 match no band and leave every backdrop as the scene set it.
		if (level == 1) {
			meadow.SetActive(true);
			meadowSup1.SetActive(false);
			meadowSup2.SetActive(false);
		}
		
		if (level >= 2 && level <= 8) {
			meadow.SetActive(true);
            // Random.Range with int bounds excludes the maximum, so x is 0 or 1 and rain shows
            // about half the time.
            int x = Random.Range(0, 2);
            if (x == 1)
            {
                rainEffect.SetActive(true);
            }
		}
		
		if (level >= 9 && level <= 16) {
			volcano.SetActive(true);
            int x = Random.Range(0, 2);

            if (x == 1)
            {
                rainEffect2.SetActive(true);
            }
		}
		if (level >= 17 && level <= 23) {
			jungle.SetActive(true);
            int x = Random.Range(0, 2);

            if (x == 1)
            {
                rainEffect.SetActive(true);
            }
        }

		if (level >= 24 && level <= 30) {
			darkSky.SetActive(true);
		}
		if (level >= 31 && level <= 38) {
			machine.SetActive(true);
		}
		if (level >= 39 && level <= 45) {
			desert.SetActive(true);
		}
		if (level >= 46 && level <= 53) {
			galaxy.SetActive(true);
		}
		if (level >= 54 && level <= 60) {
			sea.SetActive(true);
            
            int x = Random.Range(0, 2);
            if (x == 1)
            {
                rainEffect.SetActive(true);
            }
        }
	}

    void Start()
    {
		Constants.isFire = false;
		LoadJson.instance.LoadJsonDataEnemy ();
		// Level 17 loads "LevelData17". Levels 16 and below, including zero, take the new branch
		// and pass the number itself.
		if (level > 16) {
			waveManager.SetActive (true);
			pathList.SetActive(true);
			LoadJson.instance.LoadJsonDataLevel ("LevelData" + level.ToString ());
		} else if (level <= 16) {
			waveManagerNew.SetActive (true);
			pathListNew.SetActive(true);
			LoadJson.instance.LoadJsonDataLevelNew (level);
		}
    }
}
