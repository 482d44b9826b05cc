/*
 * Lets the player pick a friend of one category to share with, shown page by page on a fixed set
 * of entry slots. Opening fetches a copy of the friend list, shows the empty notice when it has
 * none, counts the pages and binds the first one. Horizontal swipes turn pages with wrap-around;
 * choosing an entry makes that friend the share target, hands the share to FBManager and closes
 * the dialog.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using Facebook.MiniJSON; 
using norletia.unity.x;


namespace norletia.unity.facebook
{
	public class FBFriendDialog : Dialog
	{
		public FBFriendDialogEntry[] entries;

		public FBManager.FriendCategory category;

		int pages = 1;

		int page = 0;
		
		public FBShare share;
		
		public GameObject nofriends;
		
		private int itemsperpage;

		private float prevmx;

		private List<FBFriend> friends;
		
		public FBManager.FBShareListener listener;



		public override void DialogOpen () {
			
			base.DialogOpen();
			
			setupFriends();
		}		
		
		public void selectFriend(FBFriend friend) {
			share.shareuser = friend.friendid;
			FBManager.instance.Share(share, listener);
			
			DialogClose();
		}

		void Update() {
			_Update();
		}

		
		void setupFriends() {

			friends = FBManager.instance.getFriends(category);

			nofriends.SetActive(friends.Count == 0);

			itemsperpage = entries.Length;
					
			// Only the pages that the friends fill, one at the least. For example, 8 friends
			// over 4 slots give 2 pages.
			pages = Mathf.Max(1, (friends.Count + itemsperpage - 1) / itemsperpage);
					
			page = 0;
			bind();
		}


		void _Update() {

			if (!DUI.activeSelf) {
				return;
			}

			if (Input.touchCount > 0) {
				var touch = Input.GetTouch(0);
				switch (touch.phase) {
					case TouchPhase.Began: {
						prevmx = touch.position.x;
						break;
					}
		
					case TouchPhase.Ended : {
						// A finger moving left by more than 40 pixels gives a positive dx and goes
						// back a page; moving right goes forward.
						float dx = prevmx - touch.position.x;
						if (dx > 40) {
							_PrevPage();
						} else if (dx < -40) {
							_NextPage();
						}

						break;
					}
				}	
			} 		
		}


		void _PrevPage() {
						
			if (pages <= 1) {
				return;
			}
			
			page -= 1;
			if (page < 0) {
				page = pages - 1;
			}
			
			bind();
		}
		
		
		void _NextPage() {
					
			if (pages <= 1) {
				return;
			}
			
			page += 1;
			if (page >= pages) {
				page = 0;
			}
			
		
			bind();
		}
		
				
		void bind() {
			for (int i = 0; i < itemsperpage; i++) {
				
				// Slot i shows friend page times slots plus i; with 4 slots, page 1 shows friends
				// 4 to 7 and hides any slot past the list's end.
				int index = (page * itemsperpage) + i;
				if (index < friends.Count) {
					entries[i].gameObject.SetActive(true);
					entries[i].setFriend(friends[index], this);  
				} else {
					entries[i].gameObject.SetActive(false);
				}
				
			}
			
		}

				

	
	}
}
