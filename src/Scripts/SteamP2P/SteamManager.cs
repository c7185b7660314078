// The game's SteamManager (Steamworks.NET's usual component): initialises the Steam API once, runs its callbacks every frame and shuts it down.
using UnityEngine;
using Steamworks;

public class SteamManager : MonoBehaviour
{
	public static SteamManager s;

	private bool initialized;

	public static bool Initialized
	{
		get
		{
			if (s == null)
			{
				// AddComponent already runs Awake in Unity, so the explicit call finds s equal to
				// this and returns. If SteamAPI.Init failed, later reads stay false without
				// retrying.
				new GameObject("SteamManager").AddComponent<SteamManager>().Awake();
			}
			return s != null && s.initialized;
		}
	}

	private void Awake()
	{
		if (s == this)
		{
			return;
		}
		if (s != null)
		{
			// A second manager destroys itself, so only one object owns the Steam API.
			Destroy(gameObject);
			return;
		}
		s = this;
		DontDestroyOnLoad(gameObject);

		initialized = SteamAPI.Init();
		if (!initialized)
		{
			Debug.LogError("[Steamworks.NET] SteamAPI.Init() failed.");
		}
	}

	private void Update()
	{
		if (initialized)
		{
			SteamAPI.RunCallbacks();
		}
	}

	private void OnApplicationQuit()
	{
		Shutdown();
	}

	private void OnDestroy()
	{
		if (s != this)
		{
			return;
		}
		Shutdown();
		s = null;
	}

	private void Shutdown()
	{
		if (initialized)
		{
			// Clearing the flag first means quitting and destroying together shut Steam down only
			// once.
			initialized = false;
			SteamAPI.Shutdown();
		}
	}
}
