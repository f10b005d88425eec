/*
 * Two event payloads: a mouse click that records whether it was the left button, and a key press
 * that carries its Unity KeyCode.
 */
using ni.events;
using UnityEngine;

namespace ni.ui
{
    public class MouseClickEvent : AbstractEvent {
    	public bool isLeftButtonClick;
    	
    	public MouseClickEvent(bool isLeftBtnClick) : base() {
    		isLeftButtonClick = isLeftBtnClick;
    	}
    }

    public class KeyDownEvent : AbstractEvent {
    	public KeyCode myKeyCode;

    	public KeyDownEvent(KeyCode keyCode) {
    		myKeyCode = keyCode;
    	}
    }
}
