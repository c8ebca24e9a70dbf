/*
 * Shows or hides a titled intro panel by toggling its GameObject.
 */
using UnityEngine;

public class DepartmentIntroPanelUI : MonoBehaviour
{
    [SerializeField]
    private string title;

    public string Title
    {
        get { return title; }
    }

    public void Toggle(bool on)
    {
        gameObject.SetActive(on);
    }
}
