using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System;

//This component keeps focus when current focus element is disabled
//Place this on a game object in the scene
//Select game object for automatic place holder
public class SelectOnDeselect : MonoBehaviour, IDeselectHandler
{
    public GameObject selectMeOnDeselect;
    private GameManager gameManager;
    // Use this for initialization
    void Start()
    {
        gameManager = FindObjectOfType<GameManager>();
    }




    /// <summary>
    /// Whenever this object loses focus, focus moves to selectMeOnDeselect and
    /// gameManager.lastSelect follows; with no target set, focus is left alone.
    /// </summary>
    public void OnDeselect(BaseEventData data)
    {
        if (selectMeOnDeselect == null)

        {
            return;
        }

        try
        {

            EventSystem.current.SetSelectedGameObject(selectMeOnDeselect);
            gameManager.lastSelect = selectMeOnDeselect;
        }
        catch (Exception)
        {

        }

    }


}
