/*
 * On wake, makes each active Highlighter on this object or its children flash between transparent
 * black and magenta at frequency 0.2, with see-through turned off.
 */
using UnityEngine;
using HighlightingSystem;
 
 public class OB3DActivateHighlighter : MonoBehaviour {
     void Awake() {
        Highlighter[] highlighters = GetComponentsInChildren<Highlighter>();
        if(highlighters != null) {
            for(int i = 0; i < highlighters.Length; ++ i) {
                highlighters[i].FlashingOn(new Color(0,0,0,0), Color.magenta, 0.2f);
                highlighters[i].seeThrough = false;            
            }
        }
     }
 }
