using UnityEngine;
using HighlightingSystem;
 
 /// <summary>
 /// Once, on Awake, sets every child Highlighter flashing between transparent and magenta at 0.2,
 /// with see-through off.
 /// </summary>
 public class OB3DActivateHighlighter : MonoBehaviour {
     void Awake() {
        Highlighter[] objs = GetComponentsInChildren<Highlighter>();
        if(objs != null) {
            for(int i = 0; i < objs.Length; ++ i) {
                objs[i].FlashingOn(new Color(0,0,0,0), Color.magenta, 0.2f);
                objs[i].seeThrough = false;            
            }
        }
     }
 }
