using UnityEngine;
using UnityEngine.UI;
/// <summary>
/// Level button that unlocks when its GameObject name, used as the level key, has PlayerPrefs value
/// 1.
/// </summary>
public class CheckUnlockedLevel : MonoBehaviour {

	void Start () 
    {
        // Level "1" is skipped, so its button keeps its scene setup.
        if (name != "1")                    //name of level 
		if(PlayerPrefs.GetInt(name)==1)     //name of level string 
        {

            GetComponent<Button>().enabled = true;
            // The first child is the lock overlay, hidden once the level is reached.
            transform.GetChild(0).gameObject.SetActive(false);	
		}	

	}
	
}
