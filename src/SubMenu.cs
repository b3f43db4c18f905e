/*
 * Marks a submenu object that requires a CanvasGroup, with UnityEvents for showing and hiding it.
 */
using UnityEngine;
using UnityEngine.Events;

[RequireComponent(typeof(CanvasGroup))]
public class Submenu : MonoBehaviour {
    public UnityEvent OnShow;
    public UnityEvent OnHide;
}
