/*
 * Makes a UI item draggable over the canvas and reacts when its 2D trigger touches other
 * colliders, depending on actionOnItem. A dragged item follows the pointer and snaps back to its
 * stored start position on release. Dropping it on itemDropBase opens a sub grid, chosen by the
 * current itemToDrag in DressUp. Holding a rub item over itemToRub fills barFiller in steps. A
 * full bar finishes the current stage and moves the shared DressUp state on, from face remover to
 * comb to dress.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class InteractableItem : MonoBehaviour, IDragHandler, IBeginDragHandler, IEndDragHandler, IPointerClickHandler
{

    public enum ActionOnItem
    {
        DragDrop,
        DragRubExit,
        DragSubMenuAppear,
        RemoveAddItems
    }

    public enum CURRENTMODE
    {
        DragDrop,
        DragRubExit,
        DragSubMenuAppear,
        RemoveAddItems
    }

    /// <summary>
    /// Chooses which of the drag, drop, rub and sub menu behaviours below apply to this item.
    /// </summary>
    public ActionOnItem actionOnItem;

    public CURRENTMODE current_mod;
    /// <summary>
    /// Local position the item returns to after a drag, a drop or a completed rub; it is captured
    /// only while isItemInstantiated is false.
    /// </summary>
    Vector3 startPosition;
    public GameObject itemToSpawn, itemDropBase, itemToRub, subItemHolder;
    /// <summary>
    /// Set after the first successful drop. From then on OnDrag no longer moves the item, and
    /// OnBeginDrag keeps the old start position.
    /// </summary>
    bool isItemInstantiated;
    Vector2 pos;
    Canvas myCanvas;

    private void Start()
    {
        // Start throws if no object carries the Canvas tag, and OnDrag relies on this lookup for
        // its coordinate conversion.
        myCanvas = GameObject.FindGameObjectWithTag("Canvas").GetComponent<Canvas>();
    }

    void Update()
    {
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        // Only sub menu items respond to clicks: the holder plays its forward transition and the
        // Button on this object is made non-interactable.
        if (actionOnItem == ActionOnItem.DragSubMenuAppear && subItemHolder != null)
        {
            subItemHolder.GetComponent<TransitionMove>().playForward();
            GetComponent<Button>().interactable = false;
        }
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        if (!isItemInstantiated && actionOnItem != ActionOnItem.DragSubMenuAppear)
        {
            startPosition = GetComponent<RectTransform>().localPosition;
        }

        // Which hand is hidden depends on the shared stage in DressUp, not on this item; the face
        // remover stage also swaps the remover image to the cotton sprite and resizes it.
        if (DressUp.Instance.itemToDrag == DressUp.ItemToDrag.FaceRemover)
        {
            DressUp.Instance.makeupRemover.sprite = DressUp.Instance.cotton;
            DressUp.Instance.makeupRemover.SetNativeSize();

            DressUp.Instance.hands[0].gameObject.SetActive(false);
        }
        else if (DressUp.Instance.itemToDrag == DressUp.ItemToDrag.Comb)
        {
            DressUp.Instance.hands[1].gameObject.SetActive(false);
        }
        else if (DressUp.Instance.itemToDrag == DressUp.ItemToDrag.Dress)
        {
            DressUp.Instance.hands[2].gameObject.SetActive(false);
        }
        else if (DressUp.Instance.itemToDrag == DressUp.ItemToDrag.Umbrella)
        {
            DressUp.Instance.hands[3].gameObject.SetActive(false);
        }
        else if (DressUp.Instance.itemToDrag == DressUp.ItemToDrag.Shoes)
        {
            DressUp.Instance.hands[4].gameObject.SetActive(false);
        }
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (!isItemInstantiated && actionOnItem != ActionOnItem.DragSubMenuAppear)
        {
            // Converts the mouse position into the canvas's local space through its world camera,
            // then back to a world point, so the item tracks the pointer at any canvas scale.
            // Input.mousePosition is read instead of the event data.
            RectTransformUtility.ScreenPointToLocalPointInRectangle(myCanvas.transform as RectTransform, Input.mousePosition, myCanvas.worldCamera, out pos);
            transform.position = myCanvas.transform.TransformPoint(pos);
        }
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        if (actionOnItem != ActionOnItem.DragSubMenuAppear)
        {
            // Every item that is not a sub menu item snaps back on release; drop and rub results
            // come only from trigger callbacks during the drag.
            GetComponent<RectTransform>().localPosition = startPosition;
        }
        // Restores the bottle sprite that OnBeginDrag replaced with the cotton.
        if (DressUp.Instance.itemToDrag == DressUp.ItemToDrag.FaceRemover)
        {
            DressUp.Instance.makeupRemover.sprite = DressUp.Instance.removerBottle;
            DressUp.Instance.makeupRemover.SetNativeSize();

            DressUp.Instance.hands[0].gameObject.SetActive(false);
        }
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        // Rub items never reach the drop logic below. Entering the rub target only starts the
        // looping sound, and OnTriggerStay2D drives the filling.
        if (actionOnItem == ActionOnItem.DragRubExit)
        {
            if (other.name == itemToRub.name && DressUp.Instance.itemToDrag == DressUp.ItemToDrag.FaceRemover)
            {
                SoundManager.Instance.otherLoop.clip = SoundManager.Instance.faceWash;
                SoundManager.Instance.otherLoop.Play();
            }
            else if (other.name == itemToRub.name && DressUp.Instance.itemToDrag == DressUp.ItemToDrag.Comb)
            {
                SoundManager.Instance.otherLoop.clip = SoundManager.Instance.hairBrush;
                SoundManager.Instance.otherLoop.Play();
            }
            return;
        }

        // The item is matched to the drop base by GameObject name. Any stage other than Dress or
        // Umbrella falls through to the shoes grid.
        if(other.gameObject.name == itemDropBase.name && actionOnItem == ActionOnItem.DragDrop)
        {
            if (DressUp.Instance.itemToDrag == DressUp.ItemToDrag.Dress)
            {
                DressUp.Instance.ShowSubGridCoats();
            }
            else if (DressUp.Instance.itemToDrag == DressUp.ItemToDrag.Umbrella)
            {
                DressUp.Instance.ShowSubGridUmbrella();
            }
            else
            {
                DressUp.Instance.ShowSubGridShoes();
            }
            // Snaps back as soon as the drop registers, before OnEndDrag does the same.
            GetComponent<RectTransform>().localPosition = startPosition;

            if (!isItemInstantiated)
            {
                isItemInstantiated = true;
            }
        }
    }
    bool isRubbing;

    public GameObject barFiller;
    public float timeToCompleteRubbing;

    private void OnTriggerStay2D(Collider2D other)
    {
        // Stay fires on every physics step while the colliders overlap, and isRubbing allows only
        // one repeating fill to be scheduled. The flag stays true after the bar completes and is
        // cleared only when the item leaves the target, so staying on it does not start a second
        // fill.
        if (other.name == itemToRub.name && actionOnItem == ActionOnItem.DragRubExit && !isRubbing)
        {
            isRubbing = true;
            // The first call runs at once, then again every timeToCompleteRubbing seconds.
            InvokeRepeating("StartFillingBar", 0f, timeToCompleteRubbing);
        }
    }

    private void OnTriggerExit2D(Collider2D other)
    {
        if (other.name == itemToRub.name && actionOnItem == ActionOnItem.DragRubExit)
        {
            SoundManager.Instance.otherLoop.Stop();
            isRubbing = false;
            // Leaving cancels the repeat but keeps the current fill amount, so rubbing again
            // resumes from where it stopped.
            CancelInvoke("StartFillingBar");
        }
    }

    void StartFillingBar()
    {
        // The first tick only reveals the bar. Each later tick adds 0.02, so about 50 more ticks
        // fill it; with timeToCompleteRubbing at 0.1 that is roughly five seconds of contact.
        if(!barFiller.activeInHierarchy)
        {
            barFiller.SetActive(true);
            return;
        }
        barFiller.transform.GetChild(0).GetComponent<Image>().fillAmount += 0.02f;
        if (barFiller.transform.GetChild(0).GetComponent<Image>().fillAmount >= 1)
        {
            CancelInvoke("StartFillingBar");
            // Clears and hides the bar 0.2 seconds after completion.
            Invoke("ResetBarFiller", 0.2f);
            GetComponent<RectTransform>().localPosition = startPosition;

            // Finishing a stage advances itemToDrag and switches which grid item is enabled and
            // which hand is shown. The face remover stage hands over to the comb, and the comb
            // hands over to the dress.
            if (DressUp.Instance.itemToDrag == DressUp.ItemToDrag.FaceRemover)
            {
                SoundManager.Instance.Play_OneShot(SoundManager.Instance.sparkles);

                DressUp.Instance.makeupRemover.sprite = DressUp.Instance.removerBottle;
                DressUp.Instance.makeupRemover.SetNativeSize();

                DressUp.Instance.hands[0].gameObject.SetActive(false);

                GameManager.Instance.taskCompleteParticle.Play();
                DressUp.Instance.face.SetActive(false);
                DressUp.Instance.face_Changed.SetActive(true);

                DressUp.Instance.itemToDrag = DressUp.ItemToDrag.Comb;
                DressUp.Instance.gridItems[0].enabled = false;
                DressUp.Instance.gridItems[1].enabled = true;
                DressUp.Instance.hands[1].gameObject.SetActive(true);
            }
            else if (DressUp.Instance.itemToDrag == DressUp.ItemToDrag.Comb)
            {
                SoundManager.Instance.Play_OneShot(SoundManager.Instance.sparkles);
                GameManager.Instance.taskCompleteParticle.Play();
                DressUp.Instance.hair.SetActive(false);
                DressUp.Instance.hair_Changed.SetActive(true);

                DressUp.Instance.itemToDrag = DressUp.ItemToDrag.Dress;
                DressUp.Instance.gridItems[1].enabled = false;
                DressUp.Instance.gridItems[2].enabled = true;
                DressUp.Instance.hands[2].gameObject.SetActive(true);
            }
        }
    }

    void ResetBarFiller()
    {
        barFiller.transform.GetChild(0).GetComponent<Image>().fillAmount = 0f;
        barFiller.SetActive(false);
    }
}
