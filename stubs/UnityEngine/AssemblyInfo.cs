// Stand-in for the Unity engine (UnityEngine.dll and its modules): see README.md, "Stand-ins".
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("Player")]
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("Tests")]
