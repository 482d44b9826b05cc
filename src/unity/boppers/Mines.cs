/*
 * Places copies of mineable objects on shuffled spots. Start gathers the child Mine markers,
 * shuffles them and pushes them on a stack, then hides each Mineable under the Mineables holder
 * and records its object in MinesManager's default list. Each onAddMine pops one spot and clones
 * the given object there, so no more objects are placed than there are markers.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using norletia.unity.x;
using norletia.unity.game;

namespace norletia.unity.boppers
{
	public class Mines : MonoBehaviour
	{
		public Mineables mineables;
		public float mineableY = 0.75f;

		readonly Stack<Mine> stack = new Stack<Mine>();
		
		void Start() { 
			_Start();
		}

		public void onAddMine(UnityEngine.Object o) {
			_onAddMine(o);
		}

		void _Start() {

			List<Mine> minelist = new List<Mine>();

			Mine[] children = GetComponentsInChildren<Mine>();
			minelist.AddRange(children);

			minelist.shuffle();

			stack.Clear();

			foreach (Mine child in minelist) {
				stack.Push(child);
			}

			List<Mineable> mineablelist = new List<Mineable>();

			Mineable[] mineablechildren = mineables.GetComponentsInChildren<Mineable>();
			mineablelist.AddRange(mineablechildren);


			MinesManager.instance.defaultmineablelist.Clear();

			foreach (Mineable child in mineablelist) {
				child.gameObject.SetActive(false);
				MinesManager.instance.defaultmineablelist.Add(child.gameObject);
			}

		}

		void _onAddMine(UnityEngine.Object o) {

			if (stack.Count == 0) {
				return;
			}

			try {

				Mine mine = stack.Pop();		
	
				GameObject go = o as GameObject;
				
				GameObject clone = Instantiate(o, Vector3.zero, Quaternion.identity) as GameObject;

	
				clone.transform.position = mine.transform.position;
				clone.transform.rotation = Quaternion.identity;
				clone.transform.parent = mineables.transform;
				clone.transform.localRotation = go.transform.localRotation;

				// Only the height is forced, in the holder's local space: the spot's x and z stay,
				// and y becomes mineableY, 0.75 by default.
				Vector3 localpos = clone.transform.localPosition;
				localpos.y = mineableY;
				
				clone.transform.localPosition = localpos;


				clone.SetActive(true);

			} catch (Exception ignore) {
				DBG.m(ignore);
			}
		}
	}
}
