 /*
  * Drag tool working on SpriteRenderers rather than UI images. It starts with dragging and its own
  * BoxCollider2D off; a drop on an enabled collider fades that target's sprite in and its own
  * sprite out, sends it back, fires the hover event and destroys its GameObject 0.6 seconds later.
  * Indicators go through the shared Indicators singleton.
  */
 using UnityEngine;
 using UnityEngine.EventSystems;
 using UnityEngine.Events;
 using UnityEngine.UI;
 using UEToggle = UnityEngine.UI.Toggle;
 using DG.Tweening;
 
 /// <summary>
 ///  专门针对SpriteRenderer的拖拽工具
 /// </summary>
 public class RolSprDragTool : SpriteCollisionTriggerTool
 {
     #region 成员变量
     [SerializeField]
     private UnityEvent _onHover = new UnityEvent();
     #endregion
 
     #region 成员方法
     public UnityEvent onHoverCollisions
     {
         get { return _onHover; }
     }
 
     protected override void Start()
     {
         base.Start();
         // Dragging stays off until setDragEnable(true) is called; showSelf restores only alpha.
         setDragEnable(false);
     }

     protected override void OnToolHover(Collider2D[] hoverObjs)
     {
         foreach (Collider2D col in hoverObjs)
         {
             if (col.enabled)
             {
                 col.GetComponent<SpriteRenderer>().DOFade(1, 0.1f);
                 GetComponent<SpriteRenderer>().DOFade(0,0.1f);
                 setDragEnable(false);
                 removeIndicators();
                m_drag.BackPosition();
                _onHover.Invoke();
                // The delay lets the 0.1 second fades and the return play before the object is
                // destroyed; Invoke finds the method by name.
                Invoke("desableSelf", 0.6f);
            }
 
             break;
         }
     }
    void desableSelf()
    {
        setDragEnable(false);
        Destroy(gameObject);
    }
     public void showSelf()
     {
         GetComponent<SpriteRenderer>().DOFade(1, 0.1f);
     }
 
     /// <summary>
     /// Switches the drag component and this object's BoxCollider2D together, so the object must
     /// carry a BoxCollider2D.
     /// </summary>
     public void setDragEnable(bool isdrag)
     {
         m_drag.enabled = isdrag;
         this.GetComponent<BoxCollider2D>().enabled = isdrag;
     }
     public override void showIndicator(Collider2D col)
     {
         Indicators.Instance.showIndicator(col.bounds.center, col.gameObject.name, ToolTips.Direction.FACE_DEFAULT, toolTipsPrefab);
     }

     public override void removeIndicators()
     {
         Indicators.Instance.removeIndicators();
     }
     public override void removeIndicator(string indicatorName)
     {
         Indicators.Instance.removeIndicator(indicatorName);
     }
 
     #endregion
 
 }
