/*
 * Switches a player join slot between two looks. Unselected shows the join text; selected hides
 * the text and shows either a controller or a keyboard image, plus a banner. Awake starts the slot
 * unselected. The three images are serialized objects whose Image components are enabled or
 * disabled, while the objects themselves stay active.
 */
using UnityEngine;
using Helpers;
using UnityEngine.UI;

public class JoinBox : MonoBehaviour
{
    [SerializeField]
    private Text[] joinText;
    [SerializeField]
    private GameObject controller;
    [SerializeField]
    private GameObject keyboard;
    [SerializeField]
    private GameObject banner;

    // Use this for initialization
    void Awake()
    {
        Debug.Log("join box awake");
        ChangeToUnselected();
    }

    private void loadImage(string fileLoc, out GameObject newObj)
    {
        newObj = new GameObject();
        var spriteRend = newObj.AddComponent<SpriteRenderer>();
        var loadedSprite = Resources.Load(fileLoc, typeof(Sprite)) as Sprite;
        spriteRend.sprite = loadedSprite;
        spriteRend.sortingOrder = 1;
        spriteRend.enabled = false;
        newObj.transform.SetParent(transform, true);

        newObj.transform.localScale = new Vector3(100, 100, 1);
    }

    public void ChangeToUnselected()
    {
        foreach (var ui in joinText)
        {
            ui.enabled = true;
        }
        ToggleImage(ref controller, false);
        ToggleImage(ref keyboard, false);
        ToggleImage(ref banner, false);
    }

    /// <summary>
    /// Only isController decides which device image appears, and the banner is shown in both cases.
    /// </summary>
    public void ChangeToSelected(bool isController, bool isYellow)
    {
        foreach (var ui in joinText)
        {
            ui.enabled = false;
        }

        if (isController)
        {
            Debug.Log("is controller, " + controller);
            ToggleImage(ref controller, true);
        }
        else
        {
            Debug.Log("is keyboard, " + keyboard);
            ToggleImage(ref keyboard, true);
        }

        ToggleImage(ref banner, true);
    }

    /// <summary>
    /// Requires theObj to have an Image component. Only that component's enabled flag changes.
    /// </summary>
    private void ToggleImage(ref GameObject theObj,  bool isVisible)
    {
        theObj.GetComponent<Image>().enabled = isVisible;
    }

}
