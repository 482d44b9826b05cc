using UnityEngine;

namespace norletia.unity.sessionm {
	/// <summary>
	/// Dialog showing one unclaimed reward at a time from the queue in SessionMManager.
	/// </summary>
	public class SessionMAchievementView : Dialog {

		public TextMesh nameMesh;
		public TextMesh pointsMesh;
		
		public SessionMWelcomeView welcome;

		public void showAchievement(IAchievementData achievement){
			_showAchievement(achievement);
		}
		
		public void onclaimAchievement(){
			_claimAchievement();
		}
		
		/// <summary>
		/// Notifies dismissal only when the dialog is open, so a repeat close does not notify
		/// twice.
		/// </summary>
		public override void onDialogClose () {
			if (!DUI.activeSelf){
				return;
			}
			SessionM.GetInstance().NotifyDismissed();
			base.onDialogClose();
		}
		
		void Update(){
			_Update();
		}
		
		// impl
		private void _Update(){
			
			// Holds rewards back while the welcome dialog is pending or showing, and while this
			// dialog is open.
			if (welcome!=null && welcome.willShow()){
				return;
			}
			
			if (DUI.activeSelf){
				return;
			}
			
			// getAchievement dequeues, so each reward is shown once.
			IAchievementData achieve = SessionMManager.instance.getAchievement();
			if (achieve!=null){
				_showAchievement(achieve);
			}
		}
		
		
		private void _showAchievement(IAchievementData achievement){
			
			this.nameMesh.text = achievement.GetName();
			this.pointsMesh.text = "+"+achievement.GetMpointValue()+" mPOINTS";
			
			DialogOpen();
			
			//  This method should be called the first time the achievement unlock dialog is displayed to the user.
			SessionM.GetInstance().NotifyPresented();

		}
		
		private void _claimAchievement(){
			//  This method should be called ONLY if the user claims the achievement from within your application.
			SessionM.GetInstance().NotifyClaimed();
			
			DialogClose();
		}
	}
}
