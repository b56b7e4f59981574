using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Donuts.Common;
using Firebase.Auth;
using UnityEngine;

/// <summary>
/// Signs in to Firebase (with the server's custom token or a provider credential). Firebase answers on
/// another thread, so the outcome is handed back in Update, on the main thread.
/// </summary>
public class FirebaseManager : SingletonMonoBehaviour<FirebaseManager>
{
	readonly Queue<Action> mainThreadActions = new Queue<Action>();

	public void SignInFirebaseWithCustomTokenCB(string token, Action callback)
	{
		StartConnection();
		FirebaseAuth.DefaultInstance.SignInWithCustomTokenAsync(token)
			.ContinueWith(task => onSignedIn(task, "SignInWithCustomTokenAsync", callback));
	}

	public void SignInFirebaseWithCredentialCB(Credential credential, Action callback)
	{
		StartConnection();
		FirebaseAuth.DefaultInstance.SignInWithCredentialAsync(credential)
			.ContinueWith(task => onSignedIn(task, "SignInWithCredentialAsync", callback));
	}

	public FirebaseUser GetCurrentUser()
	{
		return FirebaseAuth.DefaultInstance.CurrentUser;
	}

	/// <summary>
	/// Shows the busy indicator and blocks input while Firebase is asked; pair with FinishConnection.
	/// </summary>
	public void StartConnection()
	{
		ConnectingManager.Instance.Activate();
		InputBlocker.Instance.Block();
	}

	public void FinishConnection()
	{
		ConnectingManager.Instance.ForceDeactivate();
		InputBlocker.Instance.ForceRelease();
	}

	/// <summary>
	/// Runs the action in Update, on the main thread: what a Firebase task's continuation does with the screen.
	/// </summary>
	public void RunOnMainThread(Action action)
	{
		lock (mainThreadActions)
		{
			mainThreadActions.Enqueue(action);
		}
	}

	/// <summary>
	/// The connection ends on every outcome; the callback runs only after a successful sign-in.
	/// </summary>
	void onSignedIn(Task<FirebaseUser> task, string name, Action callback)
	{
		RunOnMainThread(() =>
		{
			FinishConnection();
			if (task.IsCanceled)
			{
				Debug.LogError(name + " was canceled.");
				return;
			}
			if (task.IsFaulted)
			{
				Debug.LogError(name + " encountered an error: " + task.Exception);
				return;
			}
			Debug.LogFormat("User signed in successfully: {0} ({1})", task.Result.DisplayName, task.Result.UserId);
			if (callback != null)
			{
				callback();
			}
		});
	}

	void Update()
	{
		while (true)
		{
			Action action;
			lock (mainThreadActions)
			{
				if (mainThreadActions.Count == 0)
				{
					return;
				}
				action = mainThreadActions.Dequeue();
			}
			action();
		}
	}
}
