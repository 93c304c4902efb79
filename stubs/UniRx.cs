// Stand-in for UniRx (not served by a registry): the members the project calls, handed on to System.Reactive; frame and destroy hooks go through the engine stand-in.
using System;
using System.Collections.Generic;
using System.Reactive.Disposables;
using System.Reactive.Subjects;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Rx = System.Reactive.Linq.Observable;

namespace UniRx
{
	public struct Unit { public static readonly Unit Default = new Unit(); }

	public class Subject<T> : IObservable<T>, IObserver<T>
	{
		private readonly System.Reactive.Subjects.Subject<T> _Inner = new System.Reactive.Subjects.Subject<T>();
		public void OnNext(T value) => _Inner.OnNext(value);
		public void OnError(Exception error) => _Inner.OnError(error);
		public void OnCompleted() => _Inner.OnCompleted();
		public IDisposable Subscribe(IObserver<T> observer) => _Inner.Subscribe(observer);
	}

	public class ReactiveProperty<T> : IObservable<T>
	{
		private readonly BehaviorSubject<T> _Inner = new BehaviorSubject<T>(default);
		public T Value
		{
			get => _Inner.Value;
			set { if (!EqualityComparer<T>.Default.Equals(value, _Inner.Value)) _Inner.OnNext(value); }
		}
		public IDisposable Subscribe(IObserver<T> observer) => _Inner.Subscribe(observer);
	}

	public static class Observable
	{
		public static IObservable<T> Where<T>(this IObservable<T> source, Func<T, bool> predicate) => Rx.Where(source, predicate);
		public static IObservable<T> Do<T>(this IObservable<T> source, Action<T> onNext) => Rx.Do(source, onNext);
		public static IDisposable Subscribe<T>(this IObservable<T> source, Action<T> onNext) => ObservableExtensions.Subscribe(source, onNext);

		/// <summary>最初の値を通し、その後 dueTime の間(ゲーム時間)の値を捨てる</summary>
		public static IObservable<T> ThrottleFirst<T>(this IObservable<T> source, TimeSpan dueTime) => Rx.Defer(() =>
		{
			float? last = null;
			return source.Where(_ =>
			{
				if (last.HasValue && Time.time - last.Value < dueTime.TotalSeconds) return false;
				last = Time.time;
				return true;
			});
		});

		public static IObservable<T> DelayFrame<T>(this IObservable<T> source, int frameCount) =>
			Rx.Create<T>(observer => source.Subscribe(value => StandIn.Later(frameCount, () => observer.OnNext(value))));

		public static IDisposable AddTo(this IDisposable disposable, GameObject gameObject)
		{
			// The disposable is added even when the object is already destroyed, so it is never
			// disposed; UniRx disposes it at once in that case.
			gameObject._Disposables.Add(disposable);
			return disposable;
		}

		public static IObservable<Unit> OnClickAsObservable(this Button button) => Rx.Create<Unit>(observer =>
		{
			UnityAction call = () => observer.OnNext(Unit.Default);
			button.onClick.AddListener(call);
			return Disposable.Create(() => button.onClick.RemoveListener(call));
		});

		/// <summary>今の値を流し、以後フレームごとに変わったときだけ流す</summary>
		public static IObservable<TProperty> ObserveEveryValueChanged<TSource, TProperty>(this TSource source, Func<TSource, TProperty> propertySelector) where TSource : class =>
			Rx.Create<TProperty>(observer =>
			{
				var last = propertySelector(source);
				observer.OnNext(last);
				Action hook = () =>
				{
					var value = propertySelector(source);
					if (EqualityComparer<TProperty>.Default.Equals(value, last)) return;
					last = value;
					observer.OnNext(value);
				};
				// The stream never completes here, while UniRx completes it once a Unity object
				// source is destroyed.
				StandIn.Frame += hook;
				return Disposable.Create(() => StandIn.Frame -= hook);
			});
	}
}
