/*
 * Holds the app's single link to Firebase: the first instance survives scene loads, and Start
 * checks the platform dependencies, then either sets up auth and the database root or marks the
 * state FAILED. RemoteCfg.EndLoad is called in both cases, so loading goes on even without
 * Firebase. Other code reads firebaseStatus before using db, reads data through GetValues and
 * writes multi-path updates through UpdateValues.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using System.Threading.Tasks;
using Firebase;
using Firebase.Auth;
using Firebase.Database;
using Firebase.Extensions;
using Firebase.Messaging;

public partial class FirebaseSDK : MonoBehaviour
{
    public enum FirebaseStatus
    {
        INIT,
        READY,
        FAILED
    }

    public enum QUERY_KEY
    {
        OrderByValue,
        StartAt,
        EndAt,
        LimitToFirst,
        LimitToLast
    };

    /// <summary>
    /// Static, so it can be checked before any instance exists; only Start's continuation moves it
    /// from INIT to READY or FAILED.
    /// </summary>
    public static FirebaseStatus firebaseStatus = FirebaseStatus.INIT;
    public static FirebaseSDK instance = null;

    public DatabaseReference db = null;
    public FirebaseAuth auth = null;

    void Awake()
    {
        // Any later copy destroys its own GameObject, so instance and its db stay unique across
        // scene loads.
        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(this.gameObject);
        }
        else if (instance != null)
        {
            Destroy(this.gameObject);
        }
    }

    // Use this for initialization
    void Start()
    {
        // The continuation and the code it calls run on the main thread.
        FirebaseApp.CheckDependenciesAsync().ContinueWithOnMainThread(task =>
        {
            // The status is read again synchronously here; the result of the async task is not
            // used.
            var dependencyStatus = FirebaseApp.CheckDependencies();

            if (dependencyStatus == DependencyStatus.Available)
            {
                InitializeFirebase();
            }
            else
            {
                FirebaseSDK.firebaseStatus = FirebaseSDK.FirebaseStatus.FAILED;
                RemoteCfg.instance.EndLoad();
            }
        });
    }

    public void OnTokenReceived(object sender, TokenReceivedEventArgs token)
    {

    }

    public void OnMessageReceived(object sender, MessageReceivedEventArgs e)
    {

    }

    void AuthStateChanged(object sender, System.EventArgs eventArgs)
    {
        CoreUser.instance.AuthStateChanged();
    }

    /// <summary>
    /// Builds the query by applying the keys in the order the dictionary enumerates them.
    /// OrderByValue is the only key that creates the query from the path, so it must come first;
    /// the other keys chain onto it and are skipped when their value is null. Values are unboxed as
    /// int, so they must be boxed ints, not longs.
    /// </summary>
    public void GetValues(string path, Dictionary<QUERY_KEY, object> input, System.Action<Task<DataSnapshot>> onResult)
    {
        DatabaseReference dbChild = db.Child(path);
        Query query = null;

        foreach (KeyValuePair<QUERY_KEY, object> pair in input)
        {
            switch (pair.Key)
            {
                case QUERY_KEY.OrderByValue:
                    query = dbChild.OrderByValue();
                    break;
                case QUERY_KEY.EndAt:
                    if (pair.Value != null)
                    {
                        query = query.EndAt((int)pair.Value);
                    }
                    break;
                case QUERY_KEY.StartAt:
                    if (pair.Value != null)
                    {
                        query = query.StartAt((int)pair.Value);
                    }
                    break;
                case QUERY_KEY.LimitToFirst:
                    if (pair.Value != null)
                    {
                        query = query.LimitToFirst((int)pair.Value);
                    }
                    break;
                case QUERY_KEY.LimitToLast:
                    if (pair.Value != null)
                    {
                        query = query.LimitToLast((int)pair.Value);
                    }
                    break;
            }
        }

        // onResult gets the task as it is, faulted or not, on the main thread.
        query.GetValueAsync().ContinueWithOnMainThread(task =>
        {
            onResult(task);
        });
    }

    public void UpdateValues(Dictionary<string, object> childUpdates)
    {
        // One multi-path update from the root: each key is a full path, so several nodes change in
        // one call. The returned task is not awaited.
        db.UpdateChildrenAsync(childUpdates);
    }

    void InitializeFirebase()
    {
        auth = FirebaseAuth.DefaultInstance;
        // Every auth state change is passed on to CoreUser.
        auth.StateChanged += AuthStateChanged;
        db = FirebaseDatabase.DefaultInstance.RootReference;
        // READY is set before EndLoad, so code run by EndLoad already sees db and auth ready.
        firebaseStatus = FirebaseStatus.READY;
        RemoteCfg.instance.EndLoad();
    }

    IEnumerator QueryContinueWith(Query query)
    {
        float startTime = Time.time;
        float timeOut = 10; // Wait up to 10 seconds for the Firebase to respond.

        while (Time.time - startTime < timeOut)
        {
            yield return null;
        }
    }
}
