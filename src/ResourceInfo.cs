/*
 * List item that holds one monster's info, passes its toggle selection to the upgrade list
 * controller, and can switch itself between usable and greyed out.
 */
using UnityEngine;
using UnityEngine.UI;

public class ResourceInfo : MonoBehaviour
{
    public API_MyList_info info;//otogami情報を格納するための構造体のインスタンス

    [SerializeField]
    private UpgradeListController _controller;
    [SerializeField]
    private Image disabled_img;

    // Use this for initialization
    void Start()
    {
        // The controller is looked up by an absolute scene path, replacing any value set in the
        // Inspector.
        _controller = transform.Find("/UpgradeListCanvas/UpgradeListController").gameObject.GetComponent<UpgradeListController>();
    }

    public void change_view()
    {
        bool trigger = GetComponent<Toggle>().interactable;
        GetComponent<Toggle>().interactable = !trigger;
        disabled_img.enabled = trigger;
    }

    public void select_toggle()
    {
        _controller.check_count(gameObject);
    }
}
