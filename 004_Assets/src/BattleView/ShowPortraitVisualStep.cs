/*
 * Shows a results portrait and starts its XP animation as one visual step. Finish is called at
 * once, so the next step starts while the 1.5-second XP coroutine is still running.
 */
namespace BattleView{
public class ShowPortraitVisualStep : VisualStep
{ 
	BattleResultsPortrait _portrait;

    int _currentXp;
    int _newXp;
    int _xpForNextLevel;
	int _xpToReachCurrentLevel;
	
	public ShowPortraitVisualStep(BattleResultsPortrait portrait, int xpToReachCurrentLevel, int currentXp, int newXp, int xpForNextLevel) : base(null){
        _portrait = portrait;

        _currentXp = currentXp;
        _newXp = newXp;
        _xpForNextLevel = xpForNextLevel;
		_xpToReachCurrentLevel = xpToReachCurrentLevel;
	}

	protected override void ExecuteInternal(){
        _portrait.Show();

        _portrait.AnimateXP( _xpToReachCurrentLevel, _currentXp, _newXp, _xpForNextLevel);

		Finish();
	}
}
}
