/*
 * Bridges the UI event system's pointer callbacks to four assignable delegates. Other code can
 * react to press, release, hover and leave on a UI element without subclassing it.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System;

class AdvancedButton : UIBehaviour, IPointerDownHandler, IPointerUpHandler, IPointerEnterHandler, IPointerExitHandler {
    /// <summary>
    /// These are plain public delegate fields. Assigning with = replaces any earlier handler, while
    /// += chains several. A handler that is never set causes that event to be ignored.
    /// </summary>
    public Action<PointerEventData> PointerDownAction;
    public Action<PointerEventData> PointerUpAction;
    public Action<PointerEventData> PointerEnterAction;
    public Action<PointerEventData> PointerExitAction;

    public void OnPointerDown(PointerEventData eventData) {
        if (PointerDownAction != null) {
            PointerDownAction(eventData);
        }
    }

    public void OnPointerUp(PointerEventData eventData) {
        if (PointerUpAction != null) {
            PointerUpAction(eventData);
        }
    }

    public void OnPointerEnter(PointerEventData eventData) {
        if (PointerEnterAction != null) {
            PointerEnterAction(eventData);
        }
    }

    public void OnPointerExit(PointerEventData eventData) {
        if (PointerExitAction != null) {
            PointerExitAction(eventData);
        }
    }
}
