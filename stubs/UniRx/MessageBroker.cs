// Stand-in for UniRx that hands the reactive work on to System.Reactive: the message broker.
using System;
using System.Collections.Generic;
using System.Reactive.Subjects;

namespace UniRx
{
    /// <summary>Delivers by static type T to the receivers subscribed at the time.</summary>
    public class MessageBroker
    {
        public static readonly MessageBroker Default = new();

        private readonly Dictionary<Type, object> _subjects = new();

        public void Publish<T>(T message) => SubjectFor<T>().OnNext(message);

        public ReactiveStream<T> Receive<T>() => new(SubjectFor<T>());

        private Subject<T> SubjectFor<T>()
        {
            if (!_subjects.TryGetValue(typeof(T), out object subject))
                _subjects[typeof(T)] = subject = new Subject<T>();
            return (Subject<T>)subject;
        }
    }
}
