using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds submenus and shows or hides them through their CanvasGroup.
/// </summary>
public class Menu : MonoBehaviour
{
    public LoadSubmenusOption loadSubmenus;
    public List<Submenu> containedMenus;

    /// <summary>
    /// Fills containedMenus by loadSubmenus: the Submenus under this menu, every Submenu in the
    /// scene, or the list as the scene set it.
    /// </summary>
    protected void Start()
    {
        if (loadSubmenus == LoadSubmenusOption.hierarchy)
        {
            GetComponentsInChildren(containedMenus);
        }
        else if (loadSubmenus == LoadSubmenusOption.findType)
        {
            containedMenus = new List<Submenu>(FindObjectsOfType<Submenu>());
        }
    }

    public void ShowMenu(Submenu menu)
    {
        var canvasGroup = menu.GetComponent<CanvasGroup>();
        canvasGroup.alpha = 1f;
        canvasGroup.interactable = true;
        canvasGroup.blocksRaycasts = true;
        menu.OnShow.Invoke();
    }

    public void HideMenu(Submenu menu)
    {
        var canvasGroup = menu.GetComponent<CanvasGroup>();
        canvasGroup.alpha = 0f;
        canvasGroup.interactable = false;
        canvasGroup.blocksRaycasts = false;
        menu.OnHide.Invoke();
    }
}
