using System.Linq;

namespace thrts3.Parameter.Spell
{
	/// <summary>
	/// ドールズ・ウォー
	/// </summary>
	public class DollsWar : SpellParameter
	{
		/// <summary>
		/// Spell that buffs units tagged 上海人形 near the caster; its strength depends on the spell
		/// level.
		/// </summary>
		public DollsWar()
		{
			Description = "周囲の人形ユニットを強化する";
            // The spell lasts 400 ticks.
            SpellTime = 400;
            // Cooldown per level is the spell length plus one second of frames, so a recast can
            // only start after the spell has ended.
            CoolTimes[1] = SpellTime + Define.FPS;
            CoolTimes[2] = SpellTime + Define.FPS;
            CoolTimes[3] = SpellTime + Define.FPS;
            CoolTimes[4] = SpellTime + Define.FPS;
            // The attack bonus is in percent for levels 1 to 4; index 0 is never assigned and
            // stays 0.
            attacks[1] = 30;
            attacks[2] = 40;
            attacks[3] = 50;
            attacks[4] = 60;
		}
		
		/// <summary>
		/// It is driven once per tick, with time counting up from 0 over the cast.
		/// </summary>
		public override void OnUpdate(thrts3.Unit unit,ref int time,thrts3.Spell s)
		{
			// The base update runs first, before the spell's own steps.
			base.OnUpdate(unit,ref time,s);
			
			//カットイン
			if(time == 0)
			{
				// The cut-in shows only on the first tick.
				unit.faction.ShowCutin("thrts3/Image/Cutin/ALICE.png");
			}
			
			//エフェクトを作成して攻撃する
			if(time == 8)
			{
				// The visual lives SpellTime - 12 = 388 ticks, so it ends shortly before the spell
				// does.
				unit.World.EffectBulletManager.Create(new DollsWarEffectBullet(),
					SpellTime - 12,unit.Position,unit,0f);
			}
				
			//味方ユニットを取得する
			if(time > 8 && time % 4 == 1)
			{
				// The scan runs on ticks 9, 13, 17 and so on, every 4 ticks; each status lasts 5,
				// so it overlaps the next scan and never lapses while a doll stays in range.
				Utls.SetGroup(1024u);
				Utls.SetMask(unit.faction.TeamFriend);
				// The circle uses X and Z only; its radius is dollsSize, 192.
				Utls.GetHitCircle(unit.World,unit.Position.X,unit.Position.Z,dollsSize);
				foreach(var p in Utls.GetHitObjects(unit.World))
				{
					// Hits that are not units are skipped.
					var t = p as thrts3.Unit;
					if(t != null)
					{
						//人形であればステータス異常をつける
						if(t.Parameter.Tag.Contains("上海人形"))
						{
							//すでにステータス異常が付与された人はステータス異常時間を延長する
							if(t.StatusEffectManager_.ExtendTime(typeof(DollsWarStatusEffect).FullName,5) ==false)
							{
								// ExtendTime returns false when the doll has no such effect yet,
								// so each doll carries at most one instance and no stacking
								// happens.
								var eff = t.StatusEffectManager_.Create(new DollsWarStatusEffect(),5,t.Position,unit) as DollsWarStatusEffect;
								// Set right after creation, at the caster's current spell level.
								eff.AttackRate = attacks[s.Level];
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Time here counts down; control is held while more than 13 ticks remain.
		/// </summary>
		public override void OnStatusUpdate(thrts3.Unit unit,int time,thrts3.Spell s)
		{
			//残り時間が一定値になったら硬直を解除する
			if(time <= 13)
			{
				unit.IsControl = false;
			}
			else
			{
				unit.IsControl = true;
			}
		}

		//変数
		const int AGAIN = 4;
		double[] attacks = new double[5];
		float dollsSize = 192;
	}

	/// <summary>
	/// Visual-only bullet that follows the caster and stops its effect root when it vanishes.
	/// </summary>
	public class DollsWarEffectBullet : EffectBullet
	{
		public DollsWarEffectBullet()
		{
			name = typeof(DollsWarEffectBullet).FullName;
			EffectName = typeof(thrts3.Parameter.Effect.ALICE_DOLL).FullName;
			Scale = 1.5f;
			IsTrack = true;
			IsStopEffectRootOnVanish = true;
		}
		
		public override void OnUpdate()
		{			
			base.OnUpdate();
		}
	}

	/// <summary>
	/// Per-doll buff reapplied on every status update, raising attack by AttackRate percent and
	/// speed by 15%.
	/// </summary>
	public class DollsWarStatusEffect : StatusEffect
	{
		public DollsWarStatusEffect()
		{
			name = typeof(DollsWarStatusEffect).FullName;
			EffectName = typeof(thrts3.Parameter.Effect.ALICE_DOLL_AFFECTED).FullName;
			Scale = 1f;
			IsTrack = true;
			IsEffectRestart = false;
		}
		
		/// <summary>
		/// Percent bonus; 30 gives a factor of (100 + 30) / 100 = 1.3.
		/// </summary>
		public double AttackRate;

		public override void OnStatusUpdate()
		{				
			base.OnStatusUpdate();
			
			//移動速度と攻撃力を上げる
			var unit = (thrts3.Unit)o;
			// The multiplier is applied to the modified bullet parameter on every update.
			unit.GetModifiedBulletParameter(null, -1f, true).Attack *= (100 + AttackRate) / 100;
			// It multiplies the current speed by 1.15, for example 3.2 becomes 3.68.
			unit.SetSpeed(unit.speed * 1.15f);
		}
	}
	

}
