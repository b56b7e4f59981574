// Stand-in for UniRx's ObservablePointerDownTrigger/ObservablePointerUpTrigger and their extensions (library not available here): pointer events of a GameObject as observables.
using System;
using UnityEngine;
using UnityEngine.EventSystems;

namespace UniRx.Triggers
{
	public class ObservablePointerDownTrigger : MonoBehaviour, IPointerDownHandler
	{
		readonly Subject<PointerEventData> onPointerDown = new Subject<PointerEventData>();

		void IPointerDownHandler.OnPointerDown(PointerEventData eventData)
		{
			onPointerDown.OnNext(eventData);
		}

		public IObservable<PointerEventData> OnPointerDownAsObservable()
		{
			return onPointerDown;
		}
	}

	public class ObservablePointerUpTrigger : MonoBehaviour, IPointerUpHandler
	{
		readonly Subject<PointerEventData> onPointerUp = new Subject<PointerEventData>();

		void IPointerUpHandler.OnPointerUp(PointerEventData eventData)
		{
			onPointerUp.OnNext(eventData);
		}

		public IObservable<PointerEventData> OnPointerUpAsObservable()
		{
			return onPointerUp;
		}
	}

	public static class ObservableTriggerExtensions
	{
		// The trigger component is added to the GameObject on first use and shared after that.
		public static IObservable<PointerEventData> OnPointerDownAsObservable(this Component component)
		{
			return getOrAdd<ObservablePointerDownTrigger>(component).OnPointerDownAsObservable();
		}

		public static IObservable<PointerEventData> OnPointerUpAsObservable(this Component component)
		{
			return getOrAdd<ObservablePointerUpTrigger>(component).OnPointerUpAsObservable();
		}

		static T getOrAdd<T>(Component component) where T : Component
		{
			var gameObject = component.gameObject;
			var trigger = gameObject.GetComponent<T>();
			if (trigger == null)
			{
				trigger = gameObject.AddComponent<T>();
			}
			return trigger;
		}
	}
}
