using Opsive.ThirdPersonController;
using UnityEngine;
using Xunit;

public class EnemyTests : WorldTest
{
	// The swing goes about z and back; the enemy's heading (a y turn) stays: the rotation is read as degrees.
	[Fact]
	public void AHitReactionSwingsTheEnemyOnceAndKeepsItsHeading()
	{
		OB3DHitReaction reaction = null;
		Host.BuildScene("Lab", () =>
		{
			var enemy = new GameObject("Zombie Male A");
			var body = new GameObject("Body");
			body.transform.parent = enemy.transform;
			body.transform.localEulerAngles = new Vector3(0f, 90f, 0f);
			reaction = body.AddComponent<OB3DHitReaction>();
			reaction.health = enemy.AddComponent<CharacterHealth>();
		});
		Host.Step();
		Assert.True(reaction.RequestHitReaction(false, 150f));
		Assert.False(reaction.RequestHitReaction(false, 150f));
		Host.StepSeconds(0.2f);
		Vector3 swing = reaction.transform.localEulerAngles;
		Assert.Equal(90f, swing.y, 1);
		Assert.InRange(swing.z > 180f ? 360f - swing.z : swing.z, 20f, 46f);
		Host.StepSeconds(1f);
		Assert.Equal(new Vector3(0f, 90f, 0f).ToString(), reaction.transform.localEulerAngles.ToString());

		reaction.health.Damage(9999f, Vector3.zero, Vector3.zero);
		Assert.False(reaction.RequestHitReaction(false, 150f));
		Host.Step();
		Assert.False(reaction.enabled);
	}
}
