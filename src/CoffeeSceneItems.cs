/*
 * Lets a UI item be dragged with the pointer and snaps it back on release. When the milk bottle or
 * a sugar item touches the collider named SugarCollider, it marks its step done in CoffeeScene and
 * plays its effect.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class CoffeeSceneItems : MonoBehaviour, IDragHandler, IBeginDragHandler, IEndDragHandler
{
    private Vector2 pos;
    private Canvas myCanvas;

    Vector3 startPosition;

    // Use this for initialization
    void Start()
    {
        // Needs an object tagged Canvas that carries a Canvas component. OnDrag maps positions
        // through it.
        myCanvas = GameObject.FindGameObjectWithTag("Canvas").GetComponent<Canvas>();
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        startPosition = GetComponent<RectTransform>().localPosition;

        // Items are told apart by name. The exact name MilkBottle, or any name containing Sugar,
        // hides the matching hint hand when the item is grabbed.
        if (transform.name == "MilkBottle")
        {
            CoffeeScene.Instance.handMilk.SetActive(false);
        }

        if (transform.name.Contains("Sugar"))
        {
            CoffeeScene.Instance.handSugar.SetActive(false);
        }
    }

    public void OnDrag(PointerEventData eventData)
    {
        // Converts the mouse screen position into the canvas's local space using its world camera,
        // then back to world space, so the item follows the pointer.
        RectTransformUtility.ScreenPointToLocalPointInRectangle(myCanvas.transform as RectTransform, Input.mousePosition, myCanvas.worldCamera, out pos);
        transform.position = myCanvas.transform.TransformPoint(pos);
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        // Restores the position saved in OnBeginDrag, so a drop that missed the collider returns
        // the item.
        GetComponent<RectTransform>().localPosition = startPosition;
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.name == "SugarCollider")
        {
            if (transform.name == "MilkBottle")
            {
                // The bottle deactivates itself after setting the flag, so it registers once. The
                // sugar item stays active, so touching the collider again repeats its branch.
                CoffeeScene.Instance.isMilkDone = true;
                CoffeeScene.Instance.CheckIfEverythingDone();
                gameObject.SetActive(false);
                CoffeeScene.Instance.PlayMilkPouringAnimation();
                SoundManager.Instance.Play_OneShot(SoundManager.Instance.milkPuring);
            }
            if (transform.name.Contains("Sugar"))
            {
                CoffeeScene.Instance.isSugarDone = true;
                CoffeeScene.Instance.CheckIfEverythingDone();
                GetComponent<TransitionScale>().playForward();
                SoundManager.Instance.Play_OneShot(SoundManager.Instance.sugarDrop);
            }
        }
    }
}
