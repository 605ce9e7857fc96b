using HeroUI.Presenter.Objects;
using UnityEngine;
using Alsanor.Coroutines;

public class OpenAchievements : MonoBehaviour
{
	public void OpenAchievementsUI()
	{
	}
}
