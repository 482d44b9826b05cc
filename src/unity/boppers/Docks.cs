/*
 * At Start places the pieces under the Dockables container onto dock slots in random order. The
 * number of pieces used is reduced by difficulty level to an even count, and the rest are hidden.
 * Each placed piece pops a dock from a shuffled stack, with back-row docks held in a second stack
 * for pieces without a DragBopper. The piece is then moved to the dock at height dockableY,
 * rotation and Y are frozen, and it gets one of two distinct random textures: the first half of
 * the count gets one, the rest the other.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using norletia.unity.game;
using norletia.unity.x;

namespace norletia.unity.boppers {
	
    public class Docks : MonoBehaviour {
		
		public float dockableY = 1.75f;
		
		public Texture[] playertextures;
		
		public Dockables dockables;
		
		public Docks() {}
		
		void Start() {
			_Start();
		}			

		void Update () {            
		}
		
		private void _Start() {
			
			List<Dock> docks = new List<Dock>();
			
			Dock[] _docks = GetComponentsInChildren<Dock>();

			docks.AddRange(_docks);
			
			// The list is shuffled before stacking, so docks pop in random order.
			docks.shuffle();
			
			Stack<Dock> stack = new Stack<Dock>();
			
			foreach (Dock dock in docks) {
				stack.Push(dock);
			}
						
			List<Dockable> _dockables = new List<Dockable>();
			
			Dockable[] __dockables = dockables.GetComponentsInChildren<Dockable>();
			
			_dockables.AddRange(__dockables);
			
			Model.Level level = Model.instance.level;
			
			// Any level other than EASY or MEDIUM keeps every piece. Example: 15 pieces on EASY
			// give (int)10.5 = 10, and on MEDIUM 12.
			int count = _dockables.Count;
			switch (level) {
			case Model.Level.EASY: 
				count = (int)(_dockables.Count * 0.70);
				break;
			case Model.Level.MEDIUM: 
				count = (int)(_dockables.Count * 0.80);
				break;
			}
			
			if (count % 2 != 0) { // don't want to mess up checkered pattern
				count--;
			}
			
			int length = this.playertextures.Length;
			
			// index2 is redrawn until it differs from index1, which needs at least two textures
			// for the loop to end.
			int index1 = Random.Range(0, 5000) % length;
			int index2 = Random.Range(0, 5000) % length;
			
			while (index1 == index2) {
				index2 = Random.Range(0, 5000) % length;			
			}
			
			int i = 0;
			
			Stack<Dock> restack = new Stack<Dock>(); //save back row for skip tricks
			
			foreach (Dockable dockable in _dockables) {				
				// i also counts anchored pieces, so they take up places in count and in the
				// texture halves.
				i++;
				
				if (dockable.anchored) {
					//do nothing
				} else {
					
					// Once both stacks are empty, the loop stops and the remaining pieces are left
					// untouched.
					if (stack.Count == 0 && restack.Count == 0) {
						break; //we should have enough for entire field
					}
										
					if (i > count) {
						//hide bopper 
						dockable.gameObject.SetActive(false);						
					} else {
						
						DragBopper drag = dockable.GetComponent<DragBopper>();
						
						Dock _dock;						
						
						// Pieces without a DragBopper take a set-aside back-row dock first.
						if (drag == null && restack.Count > 0) { 
							_dock = restack.Pop();						
						} else if (stack.Count > 0) {
							_dock = stack.Pop();
						} else {
							_dock = restack.Pop();
						}
						
						// A back row dock drawn for a draggable player is set aside in restack,
						// and the next dock is drawn; with none left it keeps the back row dock.
						if (drag != null && _dock.toprow) { //back row no dragbopper
							while (_dock.toprow && stack.Count > 0) {
								restack.Push(_dock);
								_dock = stack.Pop();
							}
						}						
						
						// The world position is copied first, then only the local Y is overridden.
						dockable.transform.position = _dock.transform.position;
						
						Vector3 localposition = dockable.transform.localPosition;
						localposition.y = dockableY;
						dockable.transform.localPosition = localposition;
						
						dockable.rigidbody.constraints = RigidbodyConstraints.FreezeRotation | RigidbodyConstraints.FreezePositionY;
												
						// Example with count 10: i of 1..5 get index1, and 6..10 get index2, since
						// 10 / 2 = 5.
						dockable.renderer.material.mainTexture = i > count / 2 ? playertextures[index2] : playertextures[index1];
						
					} 										
				}																		
				
			}
			
		}		
		
	}
	
}
