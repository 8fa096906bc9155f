// Stand-in for the Unity engine (UI event system: UIBehaviour, drag handlers), written for this project.
namespace UnityEngine.EventSystems
{
	public abstract class UIBehaviour : MonoBehaviour
	{
		protected UIBehaviour() { }

		protected virtual void OnEnable() { }
		protected virtual void OnDisable() { }
		protected virtual void OnRectTransformDimensionsChange() { }

		public virtual bool IsActive() { return m_gameObject.activeInHierarchy && enabled; }
	}

	public class PointerEventData
	{
	}

	public interface IBeginDragHandler
	{
		void OnBeginDrag(PointerEventData eventData);
	}

	public interface IEndDragHandler
	{
		void OnEndDrag(PointerEventData eventData);
	}
}
