// Stand-in for UniRx's UnityUIComponentExtensions (library not available here): UI events as observables.
using System;
using UnityEngine.Events;
using UnityEngine.UI;

namespace UniRx
{
	public static class UnityUIComponentExtensions
	{
		public static IObservable<Unit> OnClickAsObservable(this Button button)
		{
			return new AnonymousObservable<Unit>(observer =>
			{
				UnityAction handler = () => observer.OnNext(Unit.Default);
				button.onClick.AddListener(handler);
				return new ActionDisposable(() => button.onClick.RemoveListener(handler));
			});
		}

		// Each later change of the text; the current text is not sent on subscribing.
		public static IObservable<string> OnValueChangeAsObservable(this InputField inputField)
		{
			return new AnonymousObservable<string>(observer =>
			{
				UnityAction<string> handler = text => observer.OnNext(text);
				inputField.onValueChange.AddListener(handler);
				return new ActionDisposable(() => inputField.onValueChange.RemoveListener(handler));
			});
		}
	}
}
