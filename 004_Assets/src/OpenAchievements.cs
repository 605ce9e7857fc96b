/*
 * MonoBehaviour whose only method, OpenAchievementsUI, has an empty body.
 */
using HeroUI.Presenter.Objects;
using UnityEngine;

public class OpenAchievements : MonoBehaviour
{
	public void OpenAchievementsUI()
	{
	}
}
