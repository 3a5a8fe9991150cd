using System;
using System.Collections.Generic;
using System.Linq;

namespace thrts3
{
	/// <summary>
	/// 弾のパラメータを格納したクラスです。
	/// </summary>
	public class BulletParameter
	{
		/// <summary>
		/// 基準となる速度です。
		/// </summary>
		public const float BasisSpeed = 1.2f;

		/// <summary>
		/// 弾のタイプを格納したプロパティです。
		/// </summary>
		public BulletType Type;
		
		/// <summary>
		/// 命中範囲を格納したプロパティです。
		/// </summary>
		public BulletExact Exact;

		/// <summary>
		/// 攻撃力を格納したプロパティです。
		/// </summary>
		public double Attack;

		/// <summary>
		/// ダメージの種類を格納したプロパティです。
		/// </summary>
		public BulletDamageType DamageType;


		/// <summary>
		/// 着弾判定の種類を格納したプロパティです。
		/// </summary>		
		public BulletCollisionType CollisionType;
 
		/// <summary>
		/// 命中タイプを格納したプロパティです。
		/// </summary>
		public BulletHitType HitType;

		/// <summary>
		/// 対象の特徴ごとの火力補正を格納したプロパティです。
		/// </summary>
		public List<Bonus> DamageBonus = new List<Bonus>();

		/// <summary>
		/// 弾が味方に当たるかどうかを判定するプロパティ
		/// True：やる
		/// False：やらない
		/// </summary>
		public bool HitAlly;

		/// <summary>
		/// 弾が敵に当たるかどうかを判定するプロパティ
		/// True：やる
		/// False：やらない
		/// </summary>
		public bool HitEnemy = true;

		/// <summary>
		/// 資源に当たるかどうかを判定するプロパティ
		/// True：やる
		/// False：やらない
		/// </summary>
		public bool HitResource;

		/// <summary>
		/// 範囲ダメージを持つかどうかを格納したプロパティです。
		/// </summary>
		public bool HasSplash;

		/// <summary>
		/// 外れた際にも範囲ダメージを与えるかどうかを格納したプロパティです。
		/// </summary>
		public bool IsSplashMissHit;

		/// <summary>
		/// 弾の向きを回転させるかどうかを格納したプロパティです。
		/// </summary>
		public bool UseRot;

		/// <summary>
		/// 弾の持続時間を格納したプロパティです。
		/// </summary>
		public int Duration;

		/// <summary>
		/// 命中時に実行するコールバックです。
		/// </summary>
		public Action<thrts3.Bullet, thrts3.Object> OnHit;

		/// <summary>
		/// 外れた時に実行するコールバックです。
		/// </summary>
		public Action<Bullet> OnMiss;

		/// <summary>
		/// 更新時に実行するコールバックです。
		/// </summary>
		public Action<Bullet> Updating;

		/// <summary>
		/// 弾が消滅した時に実行するコールバックです。
		/// </summary>
		public Action<Bullet> Vanished;

		/// <summary>
		/// 目標にのみ命中するかどうかを格納したプロパティです。
		/// </summary>
		public bool DoesHitOnlyTarget;

		/// <summary>
		/// 弾の移動速度を格納したプロパティです。
		/// </summary>
		public float Speed;

		/// <summary>
		/// 最小射程距離を格納したプロパティです。
		/// </summary>
		public float MinRange;

		/// <summary>
		/// 最大射程距離を格納したプロパティです。
		/// </summary>
		public float MaxRange;

		/// <summary>
		/// 攻撃の遅延フレーム数を格納したプロパティです。
		/// </summary>
		public int AttackDelay;

		/// <summary>
		/// 攻撃後の硬直時間を格納したプロパティです。
		/// </summary>
		public int AttackRigor;

		/// <summary>
		/// 攻撃前の硬直時間を格納したプロパティです。
		/// </summary>
		public int AttackBeforeRigor;

		/// <summary>
		/// 攻撃速度から攻撃の遅延を差し引いた値を取得します。
		/// </summary>
		public int AttackStop
		{
			// Can be negative when AttackDelay exceeds AttackSpeed; the setter does nothing.
			get { return AttackSpeed - AttackDelay; }
			private set { }
		}

		/// <summary>
		/// 弾を再び発射できるまでの時間を格納したプロパティです。
		/// </summary>
		public int Again;

		/// <summary>
		/// 攻撃速度を格納したプロパティです。
		/// </summary>
		public int AttackSpeed = 1;

		/// <summary>
		/// 半径を格納したプロパティです。
		/// </summary>
		public float Radius = 10f;

		/// <summary>
		/// 弾道の係数を格納したプロパティです。
		/// </summary>
		public float Ballistics = 1;

		/// <summary>
		/// X方向の長さを格納したプロパティです。
		/// </summary>
		public float LengthX = 10f;

		/// <summary>
		/// Y方向の長さを格納したプロパティです。
		/// </summary>
		public float LengthY = 10f;

		/// <summary>
		/// 回転中心のX座標を格納したプロパティです。
		/// </summary>
		public float RotateCenterX = 5f;

		/// <summary>
		/// 重力を格納したプロパティです。
		/// </summary>
		public float Gravity = 1.8f;

		/// <summary>
		/// 弾を視覚的に再現するエフェクトへのパスを格納したプロパティです
		/// </summary>
		public string EffectPath = string.Empty;

		/// <summary>
		/// 弾のエフェクトの名称を格納したプロパティです
		/// </summary>
		public string Effect = string.Empty;

		/// <summary>
		/// 命中時のエフェクトと効果音の名称を格納したプロパティです
		/// </summary>
		public string EffectOnHit = string.Empty;

		public string SEOnHit = string.Empty;

		/// <summary>
		/// 攻撃モーションから弾が出るまでの遅延フレーム数を格納したプロパティです。
		/// </summary>
		public int MotionDelay;

		/// <summary>
		/// 攻撃タイプを格納したプロパティです。
		/// </summary>
		public BulletAttackType AttackType = BulletAttackType.LongAttack;

		/// <summary>
		/// 範囲ダメージが自身にも当たるかどうかを判定するプロパティ
		/// True：やる
		/// False：やらない
		/// </summary>
		public bool DoesHitSplashMyself = true;

		/// <summary>
		/// 範囲ダメージの距離ごとの倍率を格納したプロパティです。
		/// </summary>
		public Dictionary<float, float> SplashDamageRates = new Dictionary<float, float>();

		/// <summary>
		/// 技術のレベルに応じた処理を行います。
		/// </summary>
		/// <param name="level">技術のレベル</param>
		/// <returns>常にtrue</returns>
		public virtual bool OnTech(int level)
		{
			return true;
		}

		/// <summary>
		/// 指定した対象に与えるおおよそのダメージを計算します。
		/// </summary>
		/// <param name="targetObj">対象のオブジェクト</param>
		/// <returns>ダメージ(最低1)</returns>
		public float RoughDamage(Object targetObj)
		{
			var damage = Attack;
			var ratio = 1f;
			// A null type list leaves the ratio at 1.
			var types = targetObj.Type();
			if (types != null)
			{
				// Every matching bonus multiplies in, so two matching types at 1.5 each give 2.25.
				foreach (var type in types)
				{
					foreach (var bonus in DamageBonus)
					{
						if (bonus.name == type) ratio *= bonus.damage;
					}
				}
			}
			// Rounded up and floored at 1, so 0.3 gives 1 and 10 × 1.25 = 12.5 gives 13.
			// DamageBonus must not be null when the target has types.
			return (float)Math.Max(Math.Ceiling((double)(damage * ratio)), 1.0);
		}
	}
}
