/*
 * Wraps UIEventListener so callers can attach or clear click, double-click, press, drag-start and
 * drag callbacks on a GameObject, and converts screen points to world space. Each Add method does
 * nothing when the object or callback is null, and each Remove method ignores a null object.
 */
using UnityEngine;

namespace  Mellaria
{
	public class Utils  
	{
		public delegate void clickDel (GameObject go);
		public delegate void dragDel (GameObject go,Vector2 delta);
		public delegate void pressDel (GameObject go,bool state);

		public Utils ()
		{

		}
		
		
		//添加点击
		public static void AddClick (GameObject go, clickDel call)
		{
			if ((go == null) || (call == null)) {
				return;
			}
			
			// Handlers accumulate with +=, so registering twice fires the callback twice. The
			// callback receives the registered object go, not the sender argument.
			UIEventListener.Get (go).onClick += delegate(GameObject o) {
				call (go);
			};
		}
		//移除点击
		public static void RemoveClick (GameObject go)
		{
			if (go == null) {return;}
			// Assigning null drops every click handler on this listener, not just those added by
			// AddClick.
			UIEventListener.Get (go).onClick = null;
		}
		
		//添加双击
		public static void AddDoubleClick (GameObject go, clickDel call)
		{
			if ((go == null) || (call == null)) {
				return;
			}
			
			UIEventListener.Get (go).onDoubleClick += delegate(GameObject o) {
				call (go);
			};
		}
		//移除双击
		public static void RemoveDoubleClick (GameObject go)
		{
			if (go == null) {return;}
			UIEventListener.Get (go).onDoubleClick = null;
		}
		
		//添加按压
		public static void AddPress (GameObject go, pressDel call)
		{
			if ((go == null) || (call == null)) {
				return;
			}
			
			// Unlike click, assignment replaces any existing press handler, so only the latest
			// registration stays active. Drag start and drag work the same way.
			UIEventListener.Get (go).onPress = delegate(GameObject o, bool state) {
				call (go, state);
			};
		}
		
		//移除按压
		public static void RemovePress (GameObject go)
		{
			if (go == null) {return;}			
			UIEventListener.Get (go).onPress = null;
		}

        public static void AddDragStart(GameObject go, clickDel call)
        {
            if ((go == null) || (call == null))
            {
                return;
            }

            UIEventListener.Get(go).onDragStart = delegate (GameObject o)
            {
                call(go);
            };
        }

        public static void RemoveDragStart(GameObject go)
        {
            if (go == null) { return; }
            UIEventListener.Get(go).onDragStart = null;
        }
		
		//添加拖拽
		public static void AddDrag (GameObject go, dragDel call)
		{
			if ((go == null) || (call == null)) {
				return;
			}
			
			UIEventListener.Get (go).onDrag = delegate(GameObject o, Vector2 delta) {
				call (go, delta);
			};
		}
		//移除拖拽
		public static void RemoveDrag (GameObject go)
		{
			if (go == null) {return;}
			UIEventListener.Get (go).onDrag = null;
		}

		// 通过相机坐标系进行转换
        public static Vector3 ScreenToWorldPos(Camera camera, Vector2 pos, GameObject targetObj)
        {
            Vector3 targetScreenPos = camera.WorldToScreenPoint(targetObj.transform.position);
            // Reusing the target's screen depth places the result on the plane at the target's
            // distance from the camera. For example, a target at screen z 10 yields a world point
            // 10 units in front of the camera, under pos.
            Vector3 screenPos = new Vector3(pos.x, pos.y, targetScreenPos.z);

            return camera.ScreenToWorldPoint(screenPos);

        }		
	
	}
}
