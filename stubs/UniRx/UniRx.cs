// Stand-in for UniRx (UniRx, UniRx.Triggers): reactive properties and collections, disposables,
// the frame-loop observables and timers, and the pointer-click trigger that the game uses. The
// operators come from System.Reactive. Time runs on the game's frame loop, not on threads: a hidden
// updater object, made on first use, raises EveryUpdate and moves two virtual-time schedulers (game
// time and real time) on every frame, so every timer fires on the scene's thread.
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Reactive.Concurrency;
using System.Reactive.Subjects;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Rx = System.Reactive.Linq.Observable;

namespace UniRx
{
    /// <summary>
    /// A value that tells its subscribers when it changes; a new subscriber gets the current value at
    /// once. Setting the value it already holds tells nobody.
    /// </summary>
    [Serializable]
    public class ReactiveProperty<T> : IObservable<T>
    {
        /// <summary>The held value: public so that the engine stand-in fills and copies it as a scene would.</summary>
        public T value;
        [NonSerialized] readonly Subject<T> changes = new Subject<T>();

        public ReactiveProperty() { }
        public ReactiveProperty(T initialValue) { value = initialValue; }

        public T Value
        {
            get => value;
            set
            {
                if (EqualityComparer<T>.Default.Equals(this.value, value)) return;
                SetValueAndForceNotify(value);
            }
        }

        /// <summary>Sets the value and tells the subscribers even when it has not changed.</summary>
        public void SetValueAndForceNotify(T value)
        {
            this.value = value;
            changes.OnNext(value);
        }

        public IDisposable Subscribe(IObserver<T> observer)
        {
            var subscription = changes.Subscribe(observer);
            observer.OnNext(value);
            return subscription;
        }

        public override string ToString() => value == null ? "" : value.ToString();
    }

    [Serializable]
    public class BoolReactiveProperty : ReactiveProperty<bool>
    {
        public BoolReactiveProperty() { }
        public BoolReactiveProperty(bool initialValue) : base(initialValue) { }
    }

    [Serializable]
    public class IntReactiveProperty : ReactiveProperty<int>
    {
        public IntReactiveProperty() { }
    }

    [Serializable]
    public class StringReactiveProperty : ReactiveProperty<string>
    {
        public StringReactiveProperty() { }
    }

    public struct CollectionAddEvent<T> { }

    /// <summary>A list that tells its subscribers of each item added.</summary>
    public class ReactiveCollection<T> : Collection<T>
    {
        [NonSerialized] Subject<CollectionAddEvent<T>> added;

        public ReactiveCollection() { }
        public ReactiveCollection(IEnumerable<T> collection)
        {
            foreach (var item in collection) Items.Add(item);
        }

        protected override void InsertItem(int index, T item)
        {
            base.InsertItem(index, item);
            added?.OnNext(new CollectionAddEvent<T>());
        }

        public IObservable<CollectionAddEvent<T>> ObserveAdd() => added ??= new Subject<CollectionAddEvent<T>>();
    }

    public static class ReactiveCollectionExtensions
    {
        public static ReactiveCollection<T> ToReactiveCollection<T>(this IEnumerable<T> source) => new ReactiveCollection<T>(source);
    }

    /// <summary>A group of subscriptions that are ended together.</summary>
    public sealed class CompositeDisposable
    {
        readonly System.Reactive.Disposables.CompositeDisposable items = new System.Reactive.Disposables.CompositeDisposable();

        internal void Add(IDisposable item) => items.Add(item);

        /// <summary>Ends every subscription in the group and empties it; the group can be used again.</summary>
        public void Clear() => items.Clear();
    }

    public static class DisposableExtensions
    {
        public static T AddTo<T>(this T disposable, CompositeDisposable container) where T : IDisposable
        {
            container.Add(disposable);
            return disposable;
        }
    }

    public static class ObserverExtensions
    {
        public static IDisposable Subscribe<T>(this IObservable<T> source, Action<T> onNext) =>
            System.ObservableExtensions.Subscribe(source, onNext);

        /// <summary>Writes each value, as the selector turns it into text, to a UI text.</summary>
        public static IDisposable SubscribeToText<T>(this IObservable<T> source, Text text, Func<T, string> selector) =>
            System.ObservableExtensions.Subscribe(source, x => text.text = selector(x));
    }

    public enum FrameCountType { Update }

    public static class Observable
    {
        /// <summary>A value on every frame's Update, counting from 0 for each subscriber.</summary>
        public static IObservable<long> EveryUpdate() => Rx.Select(FrameLoop.Get().updates, (_, i) => (long)i);

        /// <summary>Counts 0, 1, 2… once every period of the scheduler's time.</summary>
        public static IObservable<long> Interval(TimeSpan period, IScheduler scheduler) =>
            Rx.Interval(period, ((FrameScheduler)scheduler).clock);

        /// <summary>One value after the time has passed on the game's clock (stopped while the time scale is 0).</summary>
        public static IObservable<long> Timer(TimeSpan dueTime) => Rx.Timer(dueTime, FrameLoop.Get().scaled.clock);

        /// <summary>Every frameCount frames, the latest value if one came since the last.</summary>
        public static IObservable<T> SampleFrame<T>(this IObservable<T> source, int frameCount, FrameCountType frameCountType = FrameCountType.Update) =>
            Rx.Sample(source, Rx.Where(EveryUpdate(), i => (i + 1) % frameCount == 0));

        /// <summary>The first value, then the end; an error if the source ends with none.</summary>
        public static IObservable<T> First<T>(this IObservable<T> source) => Rx.FirstAsync(source);
    }

    public interface IScheduler { }

    public static class Scheduler
    {
        /// <summary>Runs work on the frame loop on real time, so it goes on while the time scale is 0.</summary>
        public static IScheduler MainThreadIgnoreTimeScale => FrameLoop.Get().unscaled;
    }

    /// <summary>A virtual-time scheduler that the frame loop moves to a clock of the engine.</summary>
    sealed class FrameScheduler : IScheduler
    {
        static readonly DateTimeOffset origin = new DateTimeOffset(2000, 1, 1, 0, 0, 0, TimeSpan.Zero);
        readonly Func<float> seconds;
        internal readonly HistoricalScheduler clock;

        internal FrameScheduler(Func<float> seconds)
        {
            this.seconds = seconds;
            clock = new HistoricalScheduler(At());
        }

        DateTimeOffset At() => origin + TimeSpan.FromSeconds(seconds());

        /// <summary>Runs all the work that is due by the engine clock's time.</summary>
        internal void Advance()
        {
            var to = At();
            if (to > clock.Now) clock.AdvanceTo(to);
        }
    }

    /// <summary>The hidden object that drives the frame-loop observables; a new one comes with each new engine world.</summary>
    sealed class FrameLoop : MonoBehaviour
    {
        static FrameLoop current;
        internal readonly Subject<int> updates = new Subject<int>();
        internal readonly FrameScheduler scaled = new FrameScheduler(() => Time.time);
        internal readonly FrameScheduler unscaled = new FrameScheduler(() => Time.unscaledTime);

        internal static FrameLoop Get()
        {
            if (!current)
            {
                var go = new GameObject("[UniRx]");
                DontDestroyOnLoad(go);
                current = go.AddComponent<FrameLoop>();
            }
            return current;
        }

        void Update()
        {
            scaled.Advance();
            unscaled.Advance();
            updates.OnNext(Time.frameCount);
        }
    }
}

namespace UniRx.Triggers
{
    /// <summary>A component that turns the pointer clicks on its object into an observable.</summary>
    public class ObservablePointerClickTrigger : MonoBehaviour, IPointerClickHandler
    {
        Subject<PointerEventData> clicks;

        void Awake() => clicks = new Subject<PointerEventData>();

        void IPointerClickHandler.OnPointerClick(PointerEventData eventData) => clicks?.OnNext(eventData);

        public IObservable<PointerEventData> OnPointerClickAsObservable() => clicks ??= new Subject<PointerEventData>();

        void OnDestroy() => clicks?.OnCompleted();
    }
}
