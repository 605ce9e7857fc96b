using UnityEngine;

namespace BattleView{
///class to display a game object (set to activ) via the visual step concept.
public class ShowGameObject : VisualStep
{
	GameObject _go;

	public ShowGameObject(GameObject go) : base(null){
        _go = go;
	}

	/// <summary>
	/// Completes at once, in the same call.
	/// </summary>
	protected override void ExecuteInternal(){
		_go.SetActive(true);
		Finish();
	}
}
}
