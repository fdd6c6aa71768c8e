using UnityEngine;
using Xunit;

public class WaveTests : WorldTest
{
	static MonsterMusic Music(string scene)
	{
		MonsterMusic music = null;
		Host.BuildScene(scene, () =>
		{
			var go = new GameObject("Monster Music");
			go.AddComponent<AudioSource>();
			music = go.AddComponent<MonsterMusic>();
			music.music = new[] { new AudioClip("Monster A"), new AudioClip("Monster B") };
		});
		Host.Step();
		return music;
	}

	[Fact]
	public void MonsterMusicRisesToFullVolumeAndStopsOnceFadedOut()
	{
		MonsterMusic music = Music("Lab");
		AudioSource source = music.GetComponent<AudioSource>();
		music.StartRising();
		Assert.True(source.isPlaying);
		Assert.Contains(source.clip, music.music);
		Host.StepSeconds(1.25f);
		Assert.Equal(0.5f, source.volume, 1);
		Host.StepSeconds(1.5f);
		Assert.True(source.volume >= 1f);

		music.StopRising();
		Host.StepSeconds(1.25f);
		Assert.True(source.isPlaying);
		Host.StepSeconds(1.5f);
		Assert.False(source.isPlaying);
		Assert.Equal(0f, source.volume);
	}

	[Fact]
	public void MonsterMusicStaysSilentWithAmbientAudioOffOrBeforeTheSiren()
	{
		PlayerPrefs.SetInt("ambientAudio.txt", 0);
		MonsterMusic music = Music("Lab");
		music.StartRising();
		Assert.False(music.GetComponent<AudioSource>().isPlaying);

		PlayerPrefs.SetInt("ambientAudio.txt", 1);
		music = Music("Enkindle");
		new GameObject("Warning Siren");
		music.StartRising();
		Object.Destroy(GameObject.Find("Warning Siren"));
		Host.Step();
		music.StartRising();
		Assert.False(music.GetComponent<AudioSource>().isPlaying);
	}
}
