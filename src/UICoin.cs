/*
 * Shows the player's coin count and counts it toward a target. UpdateCoin moves reserved_coin, and
 * Update steps the displayed coin toward it every 0.05 seconds. A payment badge shows "+N" with an
 * area icon, one queued entry at a time. Show plays the badge up to open_frame, then freezes it
 * and credits the head entry. Hide waits 2 seconds, and Finished plays it backwards and then
 * starts the next entry. Init must run first, since Update and SetPayment use the text and the
 * payment.
 */
using System.Collections.Generic;
using UnityEngine;

public class UICoin : MonoBehaviour
{
	Manager m = null;

	public class Payment
	{

		public class Coin
		{
			public Data.AreaData.eArea area = Data.AreaData.eArea.TrainingRoom;
			public int coin = 0;

			public Coin( Data.AreaData.eArea _area, int _coin )
			{
				area = _area;
				coin = _coin;
			}
		}

		public Animation anim = null;
		public SpriteRenderer area = null;
		public CustomText text = null;
		/// <summary>
		/// Frame at which the badge stops opening; set by _setPayment.
		/// </summary>
		public float open_frame = 0.0f;

		public float elapsed_time = 0.0f;
		public const float Limit = 2.0f;

		public enum State
		{
			None = -1,
			Show,
			Hide,
			Finished,
		};

		/// <summary>
		/// None means idle; a payment goes Show → Hide → Finished → None.
		/// </summary>
		public State state = State.None;
		/// <summary>
		/// Queue of pending payments; the head is the one on screen until it is credited and
		/// removed.
		/// </summary>
		public List<Coin> coins = new List<Coin>();

		public Payment( Transform t )
		{
			anim = t.GetComponent<Animation>();
			Utils.Play( anim, anim.clip.name, -1, 0.0f );
			area = t.Find( "mark" ).GetComponent<SpriteRenderer>();

			text = t.Find( "text" ).GetComponent<CustomText>();
			text.Init();
			text.SetText( string.Empty );
		}
	}

	public bool running = false;

	CustomText text;
	public int coin = 0;
	public int reserved_coin = 0;
	float elapsed_time = 0.0f;
	const float UpdateLimit = 0.05f;
	private float default_x;

	Transform mark = null;

	Payment payment = null;

	TouchEvent touch = null;
	private Common.Total total;

	public void Init( Manager _m )
	{
		m = _m;

		text = transform.Find( "text" ).GetComponent<CustomText>();
		text.Init();
		mark = transform.Find( "mark" );

		default_x = text.transform.localPosition.x;

		coin = m.data.coin;
		reserved_coin = coin;
		SetText( coin );

		payment = new Payment( transform.Find( "payment" ) );

		touch = this.GetComponent<TouchEvent>();
		touch.ClickUp.AddListener( OnTouch );

		running = true;
	}

	/// <summary>
	/// The target is capped at 99,999,999. When not running, the displayed value jumps straight to
	/// it.
	/// </summary>
	public void UpdateCoin( int value )
	{
		if( running )
		{
			reserved_coin += value;
			if( reserved_coin > 99999999 ) reserved_coin = 99999999;
		}
		else
		{
			reserved_coin += value;
			if( reserved_coin > 99999999 ) reserved_coin = 99999999;
		
			coin = reserved_coin;
		}
	}

	void SetText( int value )
	{
		text.SetText( string.Empty + value );
	}

	void Update()
	{
		if( running )
		{
			if( coin != reserved_coin )
			{
				elapsed_time += Time.deltaTime;

				if( elapsed_time >= UpdateLimit )
				{
					coin += ChangeValue();
					SetText( coin );
					// Fires once the displayed value has reached or passed the target.
					if( PuzzleManager.IsPuzzleMode() && coin >= reserved_coin )
					{
						PuzzleManager.ReLoadScene( Loading.Scene.Puzzle, -1 );
					}
					elapsed_time = 0.0f;
				}
			}
		}

		if( payment.state == Payment.State.Show )
		{
			// Plays until frame payment.open_frame, then freezes there and credits the head of the
			// queue.
			if( payment.anim[ payment.anim.clip.name ].normalizedTime * payment.anim.clip.frameRate >= payment.open_frame )
			{
				// Jumps to open_frame / frameRate seconds and pauses there, so a late frame check
				// can't overshoot the freeze point.
				Utils.Play( payment.anim, payment.anim.clip.name, 0.0f, payment.open_frame / payment.anim.clip.frameRate );
				Utils.Pause( payment.anim );

				payment.state = Payment.State.Hide;

				var effect = Effect.Coin( payment.coins[ 0 ].coin, 5, m.transform.InverseTransformPoint( payment.anim.transform.position ), UI.GetUICoin(), Color.white );
				effect.SetLayer( LayerMask.NameToLayer("UI") );
				effect.SetOrderInLayer( m.last_order_in_layer );
				// Credits the head entry both as a flying-coin effect and as a change to the
				// target.
				UpdateCoin( payment.coins[ 0 ].coin );
				
				payment.coins.RemoveAt(0);
			}
		}
		else
		if( payment.state == Payment.State.Hide )
		{
			payment.elapsed_time += Time.deltaTime;
			if( payment.elapsed_time >= Payment.Limit )
			{
				var anim = payment.anim[ payment.anim.clip.name ];
				// Passes -1.5 from the current normalized time so the badge runs back toward its
				// start; Finished waits for it to stop.
				Utils.Play( payment.anim, payment.anim.clip.name, -1.5f, anim.normalizedTime );
				payment.state = Payment.State.Finished;
			}
		}
		else
		if( payment.state == Payment.State.Finished )
		{
			if( !payment.anim.isPlaying )
			{
				payment.state = Payment.State.None;
				// The next queued entry starts only after the reverse animation has stopped.
				if( payment.coins.Count > 0 )
				{
					_setPayment( payment.coins[ 0 ].area, payment.coins[ 0 ].coin );
				}
			}
		}
	}

	/// <summary>
	/// Steps a tenth of the gap, truncated toward zero, but at least 1. A gap of 250 gives 25, 7
	/// gives 1, and -35 gives -3.
	/// </summary>
	int ChangeValue()
	{
		int diff = reserved_coin - coin;
		if( diff > 0 )
		{
			return diff < 10 ? 1 : diff/10;
		}
		else
		if( diff < 0 )
		{
			return diff > -10 ? -1 : diff/10;
		}
		else
		{
			return 0;
		}
	}

	/// <summary>
	/// Snaps the display to the target and resets the step timer. Enabling also restarts the badge
	/// animation at time zero.
	/// </summary>
	public void SetEnabled( bool enabled )
	{
		coin = reserved_coin;
		SetText( coin );
		running = enabled;
		gameObject.SetActive( enabled );
		elapsed_time = 0.0f;

		if( enabled )
		{
			Utils.Play( payment.anim, payment.anim.clip.name, 0.0f, 0.0f );
		}
	}

	public Transform GetCoinTransform()
	{
		return mark.transform;
	}

	/// <summary>
	/// The badge starts at once only if the queue is empty. The entry is queued in every case, so
	/// the head always matches the badge on screen.
	/// </summary>
	public void SetPayment( Data.AreaData.eArea area, int coin )
	{
		if( payment.coins.Count == 0 ) _setPayment( area, coin );
		payment.coins.Add( new Payment.Coin( area, coin ) );
	}

	public void _setPayment( Data.AreaData.eArea area, int coin )
	{
		payment.area.sprite = SpriteCommon.GetAreaIcon( area );

		string coin_str = coin.ToString();

		payment.text.SetText( "+" + coin_str );

		Utils.Play( payment.anim, payment.anim.clip.name, 1.0f, 0.0f );

		// Opens one frame per digit plus 10, capped at the clip's frame rate. For 1500 that gives
		// 4 + 10 = 14, or 12 on a 12 fps clip.
		payment.open_frame = coin_str.Length + 10;
		if( payment.anim.clip.frameRate < payment.open_frame ) payment.open_frame = payment.anim.clip.frameRate;

		payment.elapsed_time = 0.0f;
		payment.state = Payment.State.Show;
	}

	public static void FinishedEffectCoin( int price )
	{
		UI.AddCoinUI( price );
	}

	/// <summary>
	/// Each tap toggles the total-coin popup. It closes if it is running, and otherwise a new one
	/// opens with data.total_coin.
	/// </summary>
	public void OnTouch()
	{
		if( total != null && total.IsRunning() )
		{
			total.Remove();
			total = null;
		}
		else
		{
			total = new Common.Total( transform, new Vector2( -0.07f, -0.09f ), m.data.total_coin );
		}
	}
}
