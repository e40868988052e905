/*
 * Fills an achievement row from its data and status, showing progress, a "Completed!" text or the
 * collect-reward button.
 */
using UnityEngine;

public class UIAchievementButton : MonoBehaviour
{
	public UISprite icoAchievementType;
	public UILabel lblTitle;
	public UILabel lblDescription;
	public UILabel lblInstructions;
	public UILabel lblProgress;
	public UILabel lblReward_SoftCash;
	public UILabel lblReward_HardCash;
	public UIButtonEx btnCollectReward;

	public AchievementData myAchievementData = null;

	public void Initialize(AchievementData pAchievementData, AchievementStatus pStatus, int pCurrentAmount)
	{
		btnCollectReward.Hide();

		// Stays "0/0" for any status the switch below does not handle.
		lblProgress.text = "0/0";

		lblTitle.text = pAchievementData.title;
		lblDescription.text = pAchievementData.description;
		lblInstructions.text = pAchievementData.instructions;
		lblReward_SoftCash.text = pAchievementData.rewardSC.ToString();
		lblReward_HardCash.text = pAchievementData.rewardHC.ToString();

		// Targets above 99 put a line break before the slash, so 150 of 250 reads "150" above
		// "/250".
		bool addLineBreak = pAchievementData.amount > 99 ? true : false;

		switch (pStatus)
		{
		case AchievementStatus.NotStarted:
		case AchievementStatus.NotComplete:
			lblProgress.text = pCurrentAmount.ToString() + (addLineBreak ? "\n" : string.Empty) + "/" + pAchievementData.amount;
			btnCollectReward.Hide();
			break;
		case AchievementStatus.ReadyToPassIn:
			// Achievements ready to pass in clear their progress and instructions and show an
			// enabled collect button.
			lblProgress.text = string.Empty;
			lblInstructions.text = string.Empty;
			btnCollectReward.Show();
			btnCollectReward.isEnabled = true;
			break;
		case AchievementStatus.Completed:
			lblProgress.text = "Completed!";
			btnCollectReward.Hide();
			break;
		}

		myAchievementData = pAchievementData;
	}
}
