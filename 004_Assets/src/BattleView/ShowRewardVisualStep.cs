/*
 * Visual step that shows one reward widget and finishes at once.
 */
namespace BattleView{
public class ShowRewardVisualStep : VisualStep
{ 
	HeroUI.Widgets.RewardWidget _chest;
	
	public ShowRewardVisualStep(HeroUI.Widgets.RewardWidget chest) : base(null){
		_chest = chest;
	}

	protected override void ExecuteInternal(){
		_chest.Show();
		Finish();
	}
}
}
