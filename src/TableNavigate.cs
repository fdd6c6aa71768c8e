/*
 * Turns Rewired navigation actions into moves inside a LORMETRO Table and hand-offs to other UI
 * objects. Update gates input through a repeat timer and focus flags, then starts one Navigate
 * coroutine after stopping any pending one. Each of these coroutines waits four end-of-frames
 * before acting. OnSelect and OnDeselect set focus and arm the timer. Hand-offs go through
 * SelectNextFrame, which selects the target and drops this table's focus.
 */
using LORMETRO.Widgets;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using UnityEngine.EventSystems;
using LORMETRO.Widgets.Table;
using System.Collections.Generic;
using System;
using Rewired;
 
/// <summary>
/// Drives an LORMETRO table from Rewired input while it has focus. Moving past an edge hands selection
/// to onUp, onDown, onLeft or onRight, and NavOK hands it to onOK.
/// </summary>
public class TableNavigate : MonoBehaviour, ISelectHandler, IDeselectHandler {
 
	public bool changeSelectionColorOnUnFocus = false;
	public Color deFocusColor = Color.white;
	public Color focusColor = Color.white;
	public bool selectOnInitial = true;
	
	/// <summary>
	/// These are the delay before the first repeat while Up or Down is held and the interval
	/// between later repeats. Held for one second, moves fire at roughly 0, 0.4, 0.5, 0.6 and so
	/// on.
	/// </summary>
	public const float firstPressTimer = 0.4f;
	public const float secondPressTimer = 0.1f;
	
	private GameManager gameManager;
	private bool inputReleased = true;
	private Table table;
	/// <summary>
	/// Makes Update skip one pass of input handling after the table gains focus.
	/// </summary>
	private bool ignoreNextSelectionFrame;
	public Table[] defocusOnSelect;
	
	public GameObject onUp;
	public GameObject onDown;
	public GameObject onLeft;
	public GameObject onRight;
	public GameObject onOK;
	public bool hasFocus;
	
	private float inputTimer;
 
	void Start() {
		table = GetComponent<Table>();
		// Without a Table the object disables itself, so Update never runs against a missing
		// table.
		if (table == null) {
			Debug.Log ("No table associated with table navigate script. Badness.");
			gameObject.SetActive(false);
			return;
		}
		
		table.rowAnimationDuration = 0;
		
		gameManager = FindObjectOfType<GameManager> ();
	}
	
	void Update() {
		if (EventSystem.current.currentSelectedGameObject != null) {
			// Selection landing on an object named HorizontalScollbar is pulled back to this table
			// and recorded as GameManager.lastSelect.
			if (EventSystem.current.currentSelectedGameObject.name == "HorizontalScollbar") {
				EventSystem.current.SetSelectedGameObject (gameObject);
				gameManager.lastSelect = gameObject;
			}
		}
		
		
		// Releasing Up or Down, or both axes reading zero, clears the repeat timer at once, so the
		// next press moves immediately and gets the longer first delay.
		if (gameManager.rwPlayer.GetButtonUp ("NavUp") || gameManager.rwPlayer.GetButtonUp ("NavDown") || (gameManager.rwPlayer.GetAxis ("NavUp") == 0 && gameManager.rwPlayer.GetAxis ("NavDown") == 0)) {
			inputTimer = 0;
			inputReleased = true;
		}
		
		
		if (inputTimer > 0) {
			inputTimer -= Time.deltaTime;
			return;
		}

		if (!hasFocus) {
			return;
		}
		
		if (ignoreNextSelectionFrame) {
			ignoreNextSelectionFrame = false;
			return;
		}
		
		if (table.GetSelectedElement() == null) {
			return;
		}
	
		// Left, Right and OK react only on the press frame. Up and Down below react on every pass
		// while held, throttled by inputTimer.
		if (gameManager.rwPlayer.GetButtonDown ("NavLeft")) {
			StopAllCoroutines ();
			StartCoroutine (NavigateLeft ());
		} else if (gameManager.rwPlayer.GetButtonDown ("NavRight")) {
			StopAllCoroutines ();
			StartCoroutine (NavigateRight ());
		} else if (gameManager.rwPlayer.GetButtonDown ("NavOK")) {
			StopAllCoroutines ();
			StartCoroutine (NavigateOK ());
		}
		
		if (gameManager.rwPlayer.GetButton ("NavUp")) {
			if (!inputReleased) {
				inputTimer = secondPressTimer;
			} else {
				inputTimer = firstPressTimer;
				inputReleased = false;
			}
			StopAllCoroutines ();
			StartCoroutine (NavigateUp ());
		} else if (gameManager.rwPlayer.GetButton ("NavDown")) {
			if (!inputReleased) {
				inputTimer = secondPressTimer;
			} else {
				inputTimer = firstPressTimer;
				inputReleased = false;
			}
			StopAllCoroutines ();
			StartCoroutine (NavigateDown ());
		}
	}
	
	IEnumerator NavigateUp() {
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		
		// Row uid "0" is treated as the top row, so Up there hands selection to onUp instead of
		// moving.
		if (table.selectedDatum.uid == "0") {
			CenterView(0);
			StartCoroutine(SelectNextFrame(onUp));	
		} else {
			table.MoveSelectionUp(false);	
		}
	}

	IEnumerator NavigateDown() {
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
			
		// The bottom row is recognised by a uid equal to the last index as text, such as "9" in a
		// 10-row table; this relies on uids being row indices.
		if (table.selectedDatum.uid == (table.data.Count-1).ToString()) {
			CenterView(1);
			StartCoroutine(SelectNextFrame(onDown));	
		} else {
			table.MoveSelectionDown(false);	
		}
	}
	
	IEnumerator NavigateLeft() {
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
	
		CenterView(2);
		StartCoroutine(SelectNextFrame(onLeft));
	}
	
	IEnumerator NavigateRight() {
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		
		CenterView(2);
		StartCoroutine(SelectNextFrame(onRight));
	}
	
	IEnumerator NavigateOK() {
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		
		table.SetSelected(table.selectedDatum, table.selectedColumn, true, false);
		
		CenterView(2);
		StartCoroutine(SelectNextFrame(onOK));	
	}
	
    public void OnSelect(BaseEventData eventData) {
		Debug.Log ("Table select");

		// An empty table cannot hold a selection, so focus passes straight to onOK.
		if (table.data.Count <= 0) {
			StopAllCoroutines();
			StartCoroutine(SelectNextFrame(onOK));
			Focus (false);
			return;	
		}
		
		// Arms the first-press delay so a still-held key that moved selection here does not also
		// move inside the table.
		inputReleased = false;
		inputTimer = firstPressTimer;
		
		if (defocusOnSelect != null) {
			for (int i = 0; i < defocusOnSelect.Length; i++) {
				defocusOnSelect[i].GetComponent<TableNavigate>().Focus(false);
			}
		}
		
		if (hasFocus) {
		   	CenterView(2);
			return;
		}
		
		if (table.GetSelectedElement () == null) {
			table.SetSelected(0, 0, selectOnInitial, false);	
		}

		CenterView(2);

		ignoreNextSelectionFrame = true;
		Focus (true);
    }
 
    public void OnDeselect(BaseEventData data) {
		Debug.Log ("Table has been deselected");
		inputReleased = true;
		inputTimer = 0;
		Focus (false);
	}
	
	/// <summary>
	/// Despite its name it waits four end-of-frames. A null target leaves selection and focus
	/// unchanged.
	/// </summary>
	IEnumerator SelectNextFrame(GameObject go) {
		
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		
		if (go) {
			EventSystem.current.SetSelectedGameObject (go);
			Focus (false);
		}
	}
	
	public void Focus(bool state) {	
		
		if (changeSelectionColorOnUnFocus) {
			if (state == false) {
				table.cellSelectColor = deFocusColor;
				table.rowSelectColor = deFocusColor;			
				
				// Which row is written back to itself depends on the scrollbar: the last row when
				// the value is at 0.5 or more, otherwise the first row. An empty table skips this
				// step.
				if (table.data.Count > 0 && table.bodyScroller.verticalScrollbar.value >= 0.5f) {
					table.data[table.data.Count-1] = table.data[table.data.Count-1];
				} else if (table.data.Count > 0) {
					table.data[0] = table.data[0];
				}
			} else {
				table.cellSelectColor = focusColor;
				table.rowSelectColor = focusColor;			
				
				if (table.data.Count > 0 && table.bodyScroller.verticalScrollbar.value >= 0.5f) {
					table.data[table.data.Count-1] = table.data[table.data.Count-1];
				} else if (table.data.Count > 0) {
					table.data[0] = table.data[0];
				}
			}
		}
	
		hasFocus = state;
	}
	
	public void CenterView(int direction) {
	}
}
