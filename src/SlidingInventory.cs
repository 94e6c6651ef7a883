/*
 * Runs a horizontally sliding item list on top of ListAdapter: each frame it marks the holder
 * nearest the content centre as active, eases the content onto it once scrolling has settled, and
 * shrinks holders by their distance from centre. ScrollTo and InstantScrollTo move to an index
 * through coroutines, and isScrolling keeps per-frame selection and snapping from fighting an
 * animated scroll.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public abstract class SlidingInventory<IT> : ListAdapter<IT> {
    [Header("UI Components")]
    public ScrollRect scroll;
    public RectTransform viewport;
    public bool snapToCenter = false;
    public bool clampToRange = false;
    public bool autoGetIndex = false;

    [Header("Slide Settings")]
    public float shrinkBy = 0.1f;
    public float scrollTime = 0.5f;
    public float slideSpeed = 10f;

    Vector2 targetScrollPosition;
    bool isScrolling = false;
    Coroutine scrollRoutine;
    bool instantScroll = false;

    protected virtual void Awake() {
        holders = GetComponentsInChildren<ItemHolder<IT>>().ToList();
        AwakeUI();
    }

    protected virtual void Update() {
        UpdateUI();
    }

    void AwakeUI() {
        SetActiveIndex(0);
    }

    void UpdateUI() {
        // Exit if not enough items
        if (Data.Count < 1 || holders.Count < 1) return;

        GetSelectedItemIndex();
        SnapToItem();
        Scaleholders();
        ClampPosition();
    }

    // Update the size of the selected holders
    private void Scaleholders() {
        for (var i = 0; i < holders.Count; i++) {
            var holder = holders[i] as SlidingInventoryItemHolder<IT>;

            // Content x equal to minus the holder's x centres it, giving zero shrink; a holder 200
            // units off centre with shrinkBy 0.1 loses 20 from both width and height of its base
            // size.
            var shrinkAmount = Mathf.Abs(content.anchoredPosition.x + holder.rect.anchoredPosition.x) * shrinkBy;

            holder.SetSize(holder.size.x - shrinkAmount, holder.size.y - shrinkAmount);
        }
    }

    // Get the index of the nearest holder
    private void GetSelectedItemIndex() {
        if (isScrolling) return;

        float closest = Mathf.Infinity;
        var active = 0;
        // Loops over Data.Count, so holders must number at least as many as the data items.
        for (var i = 0; i < Data.Count; i++) {
            var holder = holders[i] as SlidingInventoryItemHolder<IT>;
            var offset = Mathf.Abs(content.anchoredPosition.x + holder.rect.anchoredPosition.x);

            if (offset < closest) {
                closest = offset;
                active = i;
            }
        }

        if (activeIndex != active) SetActiveIndex(active);
    }

    // Snap to current holder
    private void SnapToItem() {
        // Snaps only once drag velocity has nearly stopped, easing by slideSpeed times deltaTime
        // each frame.
        if (snapToCenter && Mathf.Abs(scroll.velocity.x) < 0.1 && !isScrolling) {
            content.anchoredPosition = Vector2.Lerp(
                content.anchoredPosition,
                new Vector2(-(holders[activeIndex] as SlidingInventoryItemHolder<IT>).rect.anchoredPosition.x, 0),
                slideSpeed * Time.deltaTime
            );
        }
    }

    protected void ScrollTo(int index) {
        if (Data.Count < 1 || index < 0 || index >= Data.Count || !gameObject.activeInHierarchy) return;

        // Stopping the previous coroutine keeps two scrolls from moving the content at once.
        if (scrollRoutine != null) StopCoroutine(scrollRoutine);

        SetActiveIndex(index);

        scrollRoutine = StartCoroutine(Scroll(new Vector2(-(holders[activeIndex] as SlidingInventoryItemHolder<IT>).rect.anchoredPosition.x, 0), scrollTime));
    }

    protected void InstantScrollTo(int index) {
        if (Data.Count < 1 || !gameObject.activeInHierarchy) return;

        if (scrollRoutine != null) StopCoroutine(scrollRoutine);
        // Reset here because a Scroll stopped midway never reaches its own reset, which would
        // leave selection and snapping frozen.
        isScrolling = false;

        SetActiveIndex(index);

        scrollRoutine = StartCoroutine(InstantScroll(new Vector2(-(holders[activeIndex] as SlidingInventoryItemHolder<IT>).rect.anchoredPosition.x, 0)));
    }

    private void ClampPosition() {
        if (clampToRange) return;
    }

    IEnumerator Scroll(Vector2 position, float scrollTime) {
        var timeElapsed = 0f;
        isScrolling = true;
        while (timeElapsed < scrollTime) {
            timeElapsed += Time.deltaTime;

            // Each frame lerps from the current position, so motion eases out, and the final frame
            // with t = 1 lands exactly on the target.
            if (timeElapsed > scrollTime) timeElapsed = scrollTime;

            content.anchoredPosition = Vector2.Lerp(
                content.anchoredPosition,
                position,
                timeElapsed / scrollTime
            );
            yield return null;
        }
        isScrolling = false;
    }

    IEnumerator InstantScroll(Vector2 position) {
        instantScroll = true;
        yield return null;
        content.anchoredPosition = position;
        yield return null;
        instantScroll = false;
    }
}

public class SlidingInventoryItemHolder<IT> : ItemHolder<IT> {
    public RectTransform rect;
    public LayoutElement layoutElement;
    /// <summary>
    /// Base size that Scaleholders shrinks from; the shrinking itself never changes it.
    /// </summary>
    public Vector2 size;

    public override void Awake() {
        base.Awake();
        rect = transform as RectTransform;
        layoutElement = GetComponent<LayoutElement>();
    }

    /// <summary>
    /// Writes preferred sizes to the LayoutElement so a layout group can resize the holder; does
    /// nothing without one.
    /// </summary>
    public void SetSize(float width, float height) {
        if (layoutElement == null) return;
        layoutElement.preferredHeight = height;
        layoutElement.preferredWidth = width;
    }
}
