// Plain stand-in for the parts of UniRx the scripts call, written for this project from their
// calls and run on the engine stand-in's frame loop (not on System.Reactive): Unit, Timer on the
// scaled clock, Where, Take, Subscribe(Action<T>), AddTo and ObserveEveryValueChanged, all on
// System.IObservable<T>.
using System;
using System.Collections.Generic;
using System.Runtime.ExceptionServices;
using UniRx.Triggers;
using UnityEngine;

namespace UniRx
{
    public struct Unit
    {
        public static readonly Unit Default = new Unit();
    }

    // Passes what it is given on to its observers of the moment.
    public sealed class Subject<T> : IObservable<T>, IObserver<T>
    {
        readonly List<IObserver<T>> observers = new List<IObserver<T>>();

        public IDisposable Subscribe(IObserver<T> observer)
        {
            observers.Add(observer);
            return new Removal(() => observers.Remove(observer));
        }

        public void OnNext(T value)
        {
            foreach (var observer in observers.ToArray()) observer.OnNext(value);
        }

        public void OnError(Exception error)
        {
            var ended = observers.ToArray();
            observers.Clear();
            foreach (var observer in ended) observer.OnError(error);
        }

        public void OnCompleted()
        {
            var ended = observers.ToArray();
            observers.Clear();
            foreach (var observer in ended) observer.OnCompleted();
        }
    }

    public static class Observable
    {
        // Emits 0 once the scaled clock has run dueTime past the subscription, then completes.
        public static IObservable<long> Timer(TimeSpan dueTime)
        {
            return new AnonymousObservable<long>(observer =>
            {
                float start = Time.time;
                var subscription = new Subscription();
                FrameDispatcher.Add(() =>
                {
                    if (subscription.disposed) return true;
                    if (Time.time - start < dueTime.TotalSeconds) return false;
                    observer.OnNext(0L);
                    observer.OnCompleted();
                    return true;
                });
                return subscription;
            });
        }

        public static IObservable<T> Where<T>(this IObservable<T> source, Func<T, bool> predicate)
        {
            return new AnonymousObservable<T>(observer =>
            {
                var upstream = new Subscription();
                upstream.Set(source.Subscribe(new AnonymousObserver<T>(value =>
                {
                    bool passed;
                    try { passed = predicate(value); }
                    catch (Exception e)
                    {
                        upstream.Dispose();
                        observer.OnError(e);
                        return;
                    }
                    if (passed) observer.OnNext(value);
                }, observer.OnError, observer.OnCompleted)));
                return upstream;
            });
        }

        public static IObservable<T> Take<T>(this IObservable<T> source, int count)
        {
            return new AnonymousObservable<T>(observer =>
            {
                int left = count;
                var upstream = new Subscription();
                upstream.Set(source.Subscribe(new AnonymousObserver<T>(value =>
                {
                    if (left <= 0) return;
                    left--;
                    observer.OnNext(value);
                    if (left > 0) return;
                    upstream.Dispose();
                    observer.OnCompleted();
                }, observer.OnError, observer.OnCompleted)));
                return upstream;
            });
        }

        // An error that reaches this subscriber is thrown, as UniRx does.
        public static IDisposable Subscribe<T>(this IObservable<T> source, Action<T> onNext)
        {
            return source.Subscribe(new AnonymousObserver<T>(onNext, e => ExceptionDispatchInfo.Capture(e).Throw(), () => { }));
        }

        // Disposes the subscription when the component's GameObject is destroyed.
        public static T AddTo<T>(this T disposable, Component gameObjectComponent) where T : IDisposable
        {
            ObservableTrigger.Of(gameObjectComponent).disposables.Add(disposable);
            return disposable;
        }

        // Emits the selected value at once, then each frame in which it has changed; completes
        // when the source, if an engine object, is destroyed.
        public static IObservable<TProperty> ObserveEveryValueChanged<TSource, TProperty>(this TSource source, Func<TSource, TProperty> propertySelector) where TSource : class
        {
            return new AnonymousObservable<TProperty>(observer =>
            {
                TProperty last;
                try { last = propertySelector(source); }
                catch (Exception e)
                {
                    observer.OnError(e);
                    return new Subscription();
                }
                observer.OnNext(last);
                var subscription = new Subscription();
                FrameDispatcher.Add(() =>
                {
                    if (subscription.disposed) return true;
                    var engineObject = source as UnityEngine.Object;
                    if ((object)engineObject != null && engineObject == null)
                    {
                        observer.OnCompleted();
                        return true;
                    }
                    TProperty current = propertySelector(source);
                    if (EqualityComparer<TProperty>.Default.Equals(current, last)) return false;
                    last = current;
                    observer.OnNext(current);
                    return false;
                });
                return subscription;
            });
        }
    }

    sealed class AnonymousObservable<T> : IObservable<T>
    {
        readonly Func<IObserver<T>, IDisposable> subscribe;

        public AnonymousObservable(Func<IObserver<T>, IDisposable> subscribe) { this.subscribe = subscribe; }

        public IDisposable Subscribe(IObserver<T> observer) { return subscribe(observer); }
    }

    // Stops passing anything on after an error or the end.
    sealed class AnonymousObserver<T> : IObserver<T>
    {
        readonly Action<T> onNext;
        readonly Action<Exception> onError;
        readonly Action onCompleted;
        bool stopped;

        public AnonymousObserver(Action<T> onNext, Action<Exception> onError, Action onCompleted)
        {
            this.onNext = onNext;
            this.onError = onError;
            this.onCompleted = onCompleted;
        }

        public void OnNext(T value) { if (!stopped) onNext(value); }

        public void OnError(Exception error)
        {
            if (stopped) return;
            stopped = true;
            onError(error);
        }

        public void OnCompleted()
        {
            if (stopped) return;
            stopped = true;
            onCompleted();
        }
    }

    sealed class Removal : IDisposable
    {
        readonly Action remove;

        public Removal(Action remove) { this.remove = remove; }

        public void Dispose() { remove(); }
    }

    // A subscription whose inner one may arrive after it has been disposed.
    sealed class Subscription : IDisposable
    {
        IDisposable inner;
        internal bool disposed;

        public void Set(IDisposable subscription)
        {
            if (disposed) subscription.Dispose();
            else inner = subscription;
        }

        public void Dispose()
        {
            disposed = true;
            inner?.Dispose();
            inner = null;
        }
    }

    // Runs the timers and value watches once a frame, after the scripts' Update; a fresh engine
    // drops them.
    static class FrameDispatcher
    {
        static readonly List<Func<bool>> jobs = new List<Func<bool>>();

        static FrameDispatcher()
        {
            Engine.EveryUpdate += Run;
            Engine.Resetting += jobs.Clear;
        }

        // A job returns true when it is finished; one that throws is dropped and logged.
        internal static void Add(Func<bool> job) { jobs.Add(job); }

        static void Run()
        {
            foreach (var job in jobs.ToArray())
            {
                bool done;
                try { done = job(); }
                catch (Exception e)
                {
                    done = true;
                    Engine.Fail(e);
                }
                if (done) jobs.Remove(job);
            }
        }
    }
}
