// Stand-in for Firebase's task extensions (Firebase.Extensions). Not the maker's code.
// The continuation runs on the main thread: here the Host's player loop, between frames.
using System;
using System.Threading.Tasks;
using UnityEngine;

namespace Firebase.Extensions
{
    public static class TaskExtension
    {
        public static Task ContinueWithOnMainThread<T>(this Task<T> task, Action<Task<T>> continuation)
        {
            return task.ContinueWith(continuation, Host.MainThread);
        }
    }
}
