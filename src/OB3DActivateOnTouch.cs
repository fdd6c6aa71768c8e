/*
 * Toggles two sets of scene objects when the local player's own character enters this trigger, and
 * keeps map icon labels in step with them. Start collects the DMMapIconLabel components under each
 * listed object into a dictionary keyed by that object's name. OnTriggerEnter hides the label UI
 * and deactivates everything in deactivateObjList. It then shows the label UI and activates
 * everything in activateObjList. Finally it calls DMMap.instance.Generate().
 */
using UnityEngine;
using System.Collections.Generic;
using DMM;
 
public class OB3DActivateOnTouch : MonoBehaviour
{
    public GameObject[] activateObjList;
    public GameObject[] deactivateObjList;
    /// <summary>
    /// Maps a listed object's name to the labels found under it. Two listed objects with the same
    /// name share one list, and an object with no labels gets no entry.
    /// </summary>
    private Dictionary<string, List<DMMapIconLabel>> dictIcons = new Dictionary<string, List<DMMapIconLabel>>();

    private void Start()
    {
        DMMapIconLabel dmMapIcoLabel = null;

        for(int i = 0; i < activateObjList.Length; ++i)
        {
            // Passing true includes labels on inactive children, so objects that start disabled
            // still have their labels recorded.
            DMMapIconLabel[] arrayDMMapIconLabel = activateObjList[i].GetComponentsInChildren<DMMapIconLabel>(true);
            
            for(int j = 0; j < arrayDMMapIconLabel.Length; ++j)
            {
                dmMapIcoLabel = arrayDMMapIconLabel[j];
                
                if(dmMapIcoLabel != null)
                {
                    if(!dictIcons.ContainsKey(activateObjList[i].name))
                    {
                        dictIcons.Add(activateObjList[i].name, new List<DMMapIconLabel>());
                    }
                    
                    dictIcons[activateObjList[i].name].Add(dmMapIcoLabel);
                }
            }
        }

        dmMapIcoLabel = null;

        for (int i = 0; i < deactivateObjList.Length; ++i)
        {
            DMMapIconLabel[] arrayDMMapIconLabel = deactivateObjList[i].GetComponentsInChildren<DMMapIconLabel>(true);

            for (int j = 0; j < arrayDMMapIconLabel.Length; ++j)
            {
                dmMapIcoLabel = arrayDMMapIconLabel[j];

                if (dmMapIcoLabel != null)
                {
                    if (!dictIcons.ContainsKey(deactivateObjList[i].name))
                    {
                        dictIcons.Add(deactivateObjList[i].name, new List<DMMapIconLabel>());
                    }

                    dictIcons[deactivateObjList[i].name].Add(dmMapIcoLabel);
                }
            }
        }
    }

    void OnTriggerEnter(Collider other)
    {
        if (other == null) { return; }
        // Only a collider tagged Player whose PhotonView is owned by this client triggers the
        // swap, so remote players entering do not change this client's scene.
        if (other.gameObject.tag != "Player") { return; }
        PhotonView photonView = other.GetComponent<PhotonView>();
        if (photonView == null) { return; }
        if (!photonView.isMine) { return; }

        // Deactivation runs before activation, so an object listed in both arrays ends up active.
        for (int i = 0; i < deactivateObjList.Length; ++i)
        {
            if(dictIcons.ContainsKey(deactivateObjList[i].name))
            {
                List<DMMapIconLabel> dmMapIconLabelList = dictIcons[deactivateObjList[i].name];
                
                if(dmMapIconLabelList != null && dmMapIconLabelList.Count > 0)
                {
                    for(int k = 0; k < dmMapIconLabelList.Count; ++ k)
                    {
                        if (dmMapIconLabelList[k] != null && dmMapIconLabelList[k].ui != null && dmMapIconLabelList[k].ui.gameObject != null)
                        {
                            dmMapIconLabelList[k].ui.gameObject.SetActive(false);
                        }
                    }
                }
            }

            deactivateObjList[i].SetActive(false);
        }

        for (int j = 0; j < activateObjList.Length; ++j)
        {
            if (dictIcons.ContainsKey(activateObjList[j].name))
            {
                List<DMMapIconLabel> dmMapIconLabelList = dictIcons[activateObjList[j].name];

                if (dmMapIconLabelList != null)
                {
                    for (int k = 0; k < dmMapIconLabelList.Count; ++k)
                    {
                        if (dmMapIconLabelList[k] != null && dmMapIconLabelList[k].ui != null && dmMapIconLabelList[k].ui.gameObject != null)
                        {
                            dmMapIconLabelList[k].ui.gameObject.SetActive(true);
                        }
                    }
                }
            }

            activateObjList[j].SetActive(true);
        }

        // Generate runs only after all objects and labels have been toggled.
        DMM.DMMap.instance.Generate();
    }
}
