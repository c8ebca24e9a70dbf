/*
 * Shows or hides a department's intro screen and closes its panels. Activate enables the screen,
 * then closes every panel, so it always opens with none showing; each entry in panels must be
 * non-null.
 */
using UnityEngine;

public class DepartmentIntroUI : MonoBehaviour
{
    [SerializeField]
    private Department department;
    [SerializeField]
    private DepartmentIntroPanelUI[] panels;

    public Department Department
    {
        get { return department; }
    }
    public DepartmentIntroPanelUI[] Panels
    {
        get { return panels; }
    }

    public void Activate()
    {
        gameObject.SetActive(true);
        CloseAll();
    }

    public void Deactivate()
    {
        gameObject.SetActive(false);
    }

    public void CloseAll()
    {
        foreach(DepartmentIntroPanelUI panel in panels)
        {
            panel.Toggle(false);
        }
    }
}
