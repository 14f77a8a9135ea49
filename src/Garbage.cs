/*
 * Retires GameObjects by deactivating them and queuing them in a list, then destroys the whole
 * batch once it grows past 500 entries or when Empty or OnLevelLoaded is called.
 */
using UnityEngine;

[System.Serializable]
public class Garbage : MonoBehaviour
	{
		private UnityScript.Lang.Array garbage;
		
		
		[System.NonSerialized] private static Garbage instance;
		
		
		public Garbage ()
			{
				this.garbage = new UnityScript.Lang.Array ();
			}

		public virtual void OnLevelLoaded (int level)
			{
				Empty ();
			}

		public virtual void Add (GameObject obj)
			{
				if (!obj) {
					return;
				}

				// Deactivated first so the object stops rendering and updating at once, long
				// before Destroy runs.
				obj.SetActiveRecursively (false);

				garbage.Push (obj);
				
				if (garbage.length > 500)
					{
						Empty ();
					}
			}

		public virtual void Empty ()
			{
				GameObject[] objects;
				
				objects = (GameObject[]) garbage.ToBuiltin (typeof(GameObject));
				
				for (var i = 0; i < objects.Length; i++)
					{
						// Skips entries already destroyed elsewhere, which Unity's bool conversion
						// reports as false.
						if (objects [i])
							{
								Destroy (objects [i]);
							}
					}

				garbage = new UnityScript.Lang.Array ();
			}

		public static Garbage Instance ()
			{
				if (instance == null) {
					instance = (Garbage) new GameObject ("Garbage").AddComponent (typeof(Garbage));
				}

				return instance;
			}
	}
