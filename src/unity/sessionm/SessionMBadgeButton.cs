/*
 * Shows the unclaimed achievement count on a badge, polled every frame. Counts above 99 show as
 * 99, and zero hides the icon and clears the text.
 */
using UnityEngine;

namespace norletia.unity.sessionm {
	public class SessionMBadgeButton : MonoBehaviour {

		public TextMesh badgeMesh;
		public SpriteRenderer badgeIcon;
		
		void Update(){
			_Update();
		}
		
		// impl
		private void _Update(){
			
			int count = SessionM.GetInstance().GetUnclaimedAchievementCount();
			
			if (count > 99){
				count = 99;
			}

			this.setBadge(count);
		}

		private void setBadge(int count){
			if (count > 0){
				
				badgeIcon.enabled = true;
				badgeMesh.text = count.ToString();
				
			} else {
				
				badgeIcon.enabled = false;
				badgeMesh.text = string.Empty;
			}
		}
	}
}
