/*
 * Horizontal snapping carousel for UI nodes. Initialize parents the nodes under this transform and
 * picks a pickup node; a frame later it measures positions for the scrollbar and centres the
 * pickup. Dragging moves the strip directly, and after release a decaying velocity keeps it
 * gliding before it settles on the node nearest targetX. Movement goes through addX or setX, which
 * keep the pickup and scrollbar in step, and centring goes through toCenter, which stops running
 * coroutines before a new eased slide. In infinite mode, children are rotated one slot per pickup
 * change so the strip wraps.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class Carousel : MonoBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
{
    /// <summary>
    /// Default duration in seconds of the eased slide that centres the pickup node.
    /// </summary>
    private const float MoveTime = 0.5f;
    /// <summary>
    /// Seconds to wait after a centring slide before auto-move takes its next step.
    /// </summary>
    private const float AutoMoveInterval = 2.5f;
    /// <summary>
    /// Inertia stops once speed falls to this fraction of a node width per frame; with nodeSizeX
    /// 200 the cutoff is 6.
    /// </summary>
    private const float MovePickupMaxSpeed = 0.03f;
    /// <summary>
    /// Per-frame velocity decay after a drag: 20 becomes 17, then 14.45.
    /// </summary>
    private const float Inertia = 0.85f;

    /// <summary>
    /// Left and Right are added to PickupIndex as steps, First centres the first active node, and
    /// None turns auto-move off.
    /// </summary>
    public enum MoveDir
    {
        None = 0,
        Left = -1,
        Right = 1,
        First = 2,
    }

    [SerializeField] private Scrollbar scrollBar;
    [SerializeField] private bool moveFirst = true;
    [SerializeField] private bool playSE = true;
    [SerializeField] private bool canDrag = true;

    /// <summary>
    /// Starts as a no-op so moveToCenter can call it without a null check; it receives the
    /// direction of the finished slide.
    /// </summary>
    public Action<MoveDir> OnMoveEnd = _ => { return; };

    public CarouselNode[] Nodes { get; private set; }

    public CarouselNode PickupNode { get; private set; }

    public int PickupIndex
    {
        // Index in the Nodes array, which keeps the caller's order even when infinite mode
        // reorders children; 0 while no nodes are set.
        get { return Nodes != null ? Nodes.FirstIndexOf(n => n == PickupNode) : 0; }
    }

    private Vector3 positionInScene;
    private float targetX;
    private float nodeSizeX;
    private bool isInfiniteScroll;
    private MoveDir autoMoveDir;
    private float velocity;
    private float scrollBarOffset;
    private float width;

    private void Awake()
    {
        // World position at Awake, from which Initialize derives targetX, the x the pickup node is
        // centred on.
        positionInScene = transform.position;
    }

    public void Initialize(CarouselNode[] nodes, int pickupIndex = 0, bool isInfiniteScroll = false, MoveDir autoMoveDir = MoveDir.None)
    {
        // SetEmpty deactivates the object, so it is reactivated before any coroutine is started on
        // it.
        SetEmpty();
        gameObject.SetActive(true);
        targetX = transform.parent.position.x + positionInScene.x;
        this.isInfiniteScroll = isInfiniteScroll;
        this.autoMoveDir = autoMoveDir;
        int length = nodes.Length;

        for (int i = 0; i < length; i++)
        {
            // Infinite mode attaches children rotated so the pickup sits mid-strip: with 5 nodes
            // and pickupIndex 0 the order is 3,4,0,1,2, putting node 0 at sibling 2.
            int index = !isInfiniteScroll ? i : (i + pickupIndex + 1 + length / 2) % length;
            CarouselNode node = nodes[index];
            node.transform.SetParent(transform);

            if (node.Button != null)
            {
                // Tapping a node makes it the pickup and slides it to the centre.
                node.Button.onClick.AddListener(() => toCenter(node));
                node.Button.AddTapSE();
            }
        }

        if (length > 1)
        {
            // With one node, nodeSizeX keeps its earlier value; it sets both the inertia cutoff
            // and the infinite-mode shift.
            nodeSizeX = nodes[0].Width;
        }

        this.Nodes = nodes;
        PickupNode = nodes[pickupIndex];
        PickupNode.Pickup();

        StartCoroutine(GameUtility.WaitFrame(() =>
        {
            // Positions are read inside GameUtility.WaitFrame; width is the distance from the
            // first node to the last, and setX maps x + scrollBarOffset over it.
            scrollBarOffset = Nodes[0].transform.localPosition.x;
            width = scrollBarOffset - Nodes[Nodes.Length - 1].transform.localPosition.x;
            scrollBarOffset -= targetX;

            if (moveFirst)
            {
                RectTransform pickupRectTrans = PickupNode.GetComponent<RectTransform>();
                // Places the strip so the pickup starts one pickup width away from targetX, then
                // slides it in.
                setX(transform.position.x + targetX - PickupNode.transform.position.x + pickupRectTrans.sizeDelta.x);
                StartCoroutine(moveToCenter());
            }
            else
            {
                // コンポーネントタップでの移動始まりか否かの判別が必要
                Tween tween = GetComponentInParent<Tween>();

                if (tween == null)
                {
                    // Without a parent Tween, the pickup is centred at once with a duration of 0.
                    StartCoroutine(moveToCenter(0));
                }
            }

            ChangePickup(PickupNode);
        }));
    }

    public void OnBeginDrag(PointerEventData data)
    {
        if (!canDrag) return;

        StopAllCoroutines();
        // Dropping the glide coroutine and its velocity lets a new drag take over mid-glide.
        velocity = 0;
    }

    public void OnDrag(PointerEventData data)
    {
        if (!canDrag) return;

        addX(data.delta.x);
        // Velocity is a running average of frame deltas: from 0, two deltas of 10 give 5, then
        // 7.5.
        velocity = (velocity + data.delta.x) * 0.5f;
    }

    public void OnEndDrag(PointerEventData data)
    {
        if (!canDrag) return;

        StartCoroutine(inertiaScroll());
    }

    //## 漸減移動 ##
    private IEnumerator inertiaScroll()
    {
        while (Mathf.Abs(velocity) > nodeSizeX * MovePickupMaxSpeed)
        {
            // In finite mode the glide stops once the first or last node becomes the pickup.
            if (!isInfiniteScroll && (PickupIndex == 0 || PickupIndex == Nodes.Length - 1)) break;

            addX(velocity);

            velocity *= Inertia;

            yield return null;
        }

        // Whether the velocity died out or an end was reached, the strip settles on the current
        // pickup.
        toCenter(PickupNode);
    }

    // 中央に移動
    private void toCenter(CarouselNode self)
    {
        ChangePickup(self);
        // Stopping first keeps an earlier glide, slide or auto-move wait from moving the strip
        // alongside the new slide.
        StopAllCoroutines();
        StartCoroutine(moveToCenter());
    }

    // 中央へ移動
    private IEnumerator moveToCenter(float moveTime = MoveTime)
    {
        yield return null;

        Vector3 position = transform.position;
        float from = position.x;
        // The strip moves by the pickup's offset from targetX: pickup at 350 with targetX 300
        // gives to = from - 50, reported as Left; a zero offset also counts as Left.
        float to = from - (PickupNode.transform.position.x - targetX);

        MoveDir moveDir = to - from > 0 ? MoveDir.Right : MoveDir.Left;

        yield return StartCoroutine(GameUtility.Easing(moveTime,
            v => { setX(Mathf.Lerp(from, to, v)); },
            () => { OnMoveEnd(moveDir); }
            ));

        // Auto-move chains: each slide ends here, waits, and MovePickup starts the next one.
        if (autoMoveDir != MoveDir.None)
        {
            yield return new WaitForSeconds(AutoMoveInterval);
            MovePickup(autoMoveDir);
        }
    }

    // 選択切り替え
    public void ChangePickup(CarouselNode next)
    {
        if (PickupNode != next)
        {
            // Infinite mode rotates one child to the side being moved toward and shifts the
            // container by one node width, however many siblings apart next is.
            if (isInfiniteScroll)
            {
                // 右移動
                if (PickupNode.transform.GetSiblingIndex() < next.transform.GetSiblingIndex())
                {
                    transform.GetChild(0).SetAsLastSibling();
                    transform.AddPositionX(nodeSizeX);

                    // An auto-move running the other way turns to follow the user's direction.
                    if (autoMoveDir == MoveDir.Left) autoMoveDir = MoveDir.Right;
                }
                // 左移動
                else
                {
                    transform.GetChild(transform.childCount - 1).SetAsFirstSibling();
                    transform.AddPositionX(-nodeSizeX);

                    if (autoMoveDir == MoveDir.Right) autoMoveDir = MoveDir.Left;
                }
            }

            PickupNode.RemovePickup();
            next.Pickup();
            PickupNode = next;

            if (playSE)
            {
                SoundManager.Instance.PlaySE(SE.SelectCursor);
            }
        }
    }

    // ピックアップのノードを移動
    public void MovePickup(MoveDir dir)
    {
        if (dir == MoveDir.First)
        {
            // First active node in Nodes order, not sibling order.
            toCenter(Nodes.First(n => n.gameObject.activeSelf));
        }
        else
        {
            int moveIndex = PickupIndex + (int)dir;

            if (!isInfiniteScroll)
            {
                // Finite mode ignores steps past either end.
                if (moveIndex == -1 || moveIndex == Nodes.Length) return;
            }

            // Wraps in infinite mode: with 5 nodes, stepping Left from 0 gives -1, and (-1 + 5) %
            // 5 = 4.
            toCenter(Nodes[(moveIndex + Nodes.Length) % Nodes.Length]);
        }
    }

    // 指定の位置のノードを移動
    public void MovePickupAt(int index)
    {
        // index must lie within Nodes; it is not checked here.
        toCenter(Nodes[index]);
    }

    private void addX(float x)
    {
        setX(transform.position.x + x);
        float posX = PickupNode.transform.position.x;
        // Scans active nodes for any nearer to targetX than the current pickup and switches at
        // each improvement, so the last switch is the nearest node.
        float nearestRange = Mathf.Abs(posX - targetX);

        foreach (CarouselNode node in Nodes)
        {
            if (!node.gameObject.activeSelf) continue;

            float newPosX = node.transform.position.x;
            float newRange = Mathf.Abs(newPosX - targetX);

            if (newRange < nearestRange)
            {
                nearestRange = newRange;
                ChangePickup(node);
            }
        }
    }

    private void setX(float x)
    {
        transform.SetPositionX(x);

        if (scrollBar != null)
        {
            scrollBar.value = (x + scrollBarOffset) / width;
        }
    }

    public void SetEmpty()
    {
        if (Nodes != null)
        {
            // Node objects are destroyed, not just detached, so Initialize needs fresh nodes each
            // time.
            Nodes.ForEach(n => Destroy(n.gameObject));
            StopAllCoroutines();
        }

        Nodes = null;
        PickupNode = null;
        gameObject.SetActive(false);
    }
}
