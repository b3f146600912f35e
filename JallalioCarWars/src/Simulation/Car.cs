/*
 * Models one car in the simulation: its fixed footprint, the corner angles that split its
 * surroundings into front, back, left and right sectors, its owner, color and build, and the
 * mutable Dashboard and CardState that damage lands on. ApplyDamage takes an internal damage
 * level, caps the amount by the level's limit, then sends it to State, Dashboard or both depending
 * on the target. IsAlive and EliminatedReason work out elimination from the flip flag, the crew
 * state and the power plant. The text members build labels and a status table for display.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using Jallalio.CarWars.Rules;

namespace Jallalio.CarWars.Simulation;

public class Car : IObstacle
{
    public static readonly float Width = .5f;
    public static readonly float Length = 1;
    public static IReadOnlyList<Sides> BasicSides { get; } = new[] { Sides.Front, Sides.Back, Sides.Left, Sides.Right };

    //angle at which cars occupy either the front, back, left or right side
    public static float FrontLeftAngle { get; } // == -FrontRightAngle;
    public static float FrontRightAngle { get; } // == -FrontLeftAngle;
    public static float BackLeftAngle { get; } // == -BackRightAngle;
    public static float BackRightAngle { get; } // == -BackLeftAngle;

    //color used for graphical representation of the car
    public static Color Red { get; } = Color.FromArgb(239, 85, 34);
    public static Color Yellow { get; } = Color.FromArgb(223, 217, 31);
    public static Color Blue { get; } = Color.FromArgb(0, 185, 217);
    public static Color Green { get; } = Color.FromArgb(0, 173, 77);
    public static Color Orange { get; } = Color.FromArgb(255, 165, 0);
    public static Color Purple { get; } = Color.FromArgb(128, 0, 128);
    public static Color Brown { get; } = Color.FromArgb(150, 75, 0);
    public static Color Gray { get; } = Color.FromArgb(128, 128, 128);

    

    /// <summary>
    /// Static field initializers run before this body, so Width and Length are already set when the
    /// angles are computed.
    /// </summary>
    static Car()
    {
        // Law of cosines with a 90° angle, so the cosine term is about zero and c is the diagonal:
        // sqrt(0.25 + 1) ≈ 1.118.
        var c = MathF.Sqrt(Width * Width + Length * Length - 2 * Width * Length * MathF.Cos(MathUtility.ToRadians(90)));
        // This is the angle between the length edge and the diagonal: acos((1 + 1.25 − 0.25) / (2
        // · 1 · 1.118)) = acos(0.894) ≈ 0.4636 rad, about 26.6°.
        var cornerAngle = MathF.Acos((Length * Length + c * c - Width * Width) / (2 * Length * c));
        Car.FrontLeftAngle = cornerAngle;
        Car.FrontRightAngle = -cornerAngle;
        // The back angles mirror the front ones through π, giving about 2.678 and −2.678 rad, so
        // left angles are positive and right angles negative.
        BackLeftAngle = -cornerAngle + MathF.PI;
        BackRightAngle = cornerAngle - MathF.PI;
    }

	/// <summary>
	/// The value is built on the first read of CarInfo and cached, so a later change to
	/// Build.Comment does not show up in CarInfo, ToString or Info.
	/// </summary>
	private Lazy<string?> CarInfoLazy { get; }

    public bool IsFlipped { get; set; }

	public SizeF Size { get; } = new(Width, Length);

	public Dashboard Dashboard { get; } = new();

	public CarConstruction Build { get; }

	public CardState State { get; init; } = null!;

    public Player Player { get; init; } = null!;

	public Color Color { get; }
	private string ColorName { get; }

    public List<CombatDraw> Combat { get; } = new();

    #region IObstacle

    ObstacleTypes IObstacle.Type => ObstacleTypes.Heavy;

    #endregion

    /// <summary>
    /// A car is alive only while it is not flipped, some crew remains and the power plant is above
    /// zero.
    /// </summary>
    public bool IsAlive => !IsFlipped && !State.IsAllCrewEliminated && Dashboard.PowerPlant > 0;
	/// <summary>
	/// The causes are checked in a fixed order, so a flipped car with no crew reports "Flipped".
	/// The result is null when no cause matches.
	/// </summary>
	public string? EliminatedReason =>
		IsFlipped ? "Flipped" :
		State.IsAllCrewEliminated ? "Crew" :
		Dashboard.PowerPlant == 0 ? "Power" :
		null;
	public bool IsCrewAlive => !State.IsAllCrewEliminated;

	public Car(Player player, Color color, CarConstruction build)
	{
		Player = player;
		Color = color;
		ColorName = ColorUtility.FindClosestName(color);
		Build = build;
		State = new CardState(build);
		// A build without a Comment is given a suggested name here, before CarInfoLazy is created.
		if (Build.Comment == null)
			Build.SetName(Build.GetNameSuggestion());
		CarInfoLazy = new(() => Build.Comment + "/" + ColorName);
	}

    /// <summary>
    /// The team name goes through NullIf against the player's own name and then Wrap. When that
    /// chain yields null, a single space separates the quoted name from the bracketed player type.
    /// </summary>
    public string PlayerInfo => $"\"{Player.Name}\"{Player.Team.Name?.NullIf(o => o == Player.Name)?.X(o => o.Wrap(' ')) ?? " "}({Player.Type})";

    public string CarInfo => CarInfoLazy.Value;

    public string Info => PlayerInfo + " " + CarInfo;
    /// <summary>
    /// This uses the same name and team prefix as PlayerInfo, but it ends with the build and color
    /// text instead of the player type.
    /// </summary>
    public override string ToString() => $"\"{Player.Name}\"{Player.Team.Name?.NullIf(o => o == Player.Name)?.X(o => o.Wrap(' ')) ?? " "}{CarInfo}";
	public string Markdown => ToString().EscapeMarkdown();
	public string InfoMarkdown => Info.EscapeMarkdown();

	/// <summary>in degrees</summary>
	public float TurnDegree(Direction d, Maneuver m)
	{
		// The direction's numeric value is negated. For example, a direction stored as 1 with D2
		// returns −45. Slight is 7.5°, and an unlisted maneuver throws.
		var sign = -(sbyte)d;
		var value = m switch
		{
			Maneuver.Slight => 7.5f,
			Maneuver.D0 => 0,
			Maneuver.D1 => 22.5f,
			Maneuver.D2 => 45,
			Maneuver.D3 => 67.5f,
			Maneuver.D4 => 90,
			_ => throw new NotImplementedException()
		};
		return sign * value;
	}
	public Maneuver DegreeTurn(float degree)
	{
		// The sign is dropped, so this cannot recover a direction. Thresholds are exclusive: 67.5
		// gives D3, 30 gives D2, and anything up to 7.5, including 0, gives Slight rather than D0.
		var absDegree = MathF.Abs(degree);
		return
			absDegree > 67.5f ? Maneuver.D4 :
			absDegree > 45 ? Maneuver.D3 :
			absDegree > 22.5 ? Maneuver.D2 :
			absDegree > 7.5 ? Maneuver.D1 :
			Maneuver.Slight;
	}

    /// <summary>
    /// Speed is truncated to int and formatted with "0;'R'", so any negative speed prints as R and
    /// zero prints as 0. A side that has the Fire flag gets a "![&amp;] " prefix before its armor
    /// value.
    /// </summary>
    public IEnumerable<KeyValuePair<string, string>> ToStatusTable() => new[]
	{
		KeyValuePair.Create("SPEED", $"{(int)Dashboard.Speed:0;'R'}/{Dashboard.MaxSpeed:D}"),
		KeyValuePair.Create("TIRES", $"{(int)Dashboard.Tires:D}"),
		KeyValuePair.Create("F", $"{(Dashboard.FrontState.HasFlag(SideStates.Fire) ? "![&] " : "")}{(int)Dashboard.FrontArmor:D}"),
		KeyValuePair.Create("B", $"{(Dashboard.BackState.HasFlag(SideStates.Fire) ? "![&] " : "")}{(int)Dashboard.BackArmor:D}"),
		KeyValuePair.Create("L", $"{(Dashboard.LeftState.HasFlag(SideStates.Fire) ? "![&] " : "")}{(int)Dashboard.LeftArmor:D}"),
		KeyValuePair.Create("R", $"{(Dashboard.RightState.HasFlag(SideStates.Fire) ? "![&] " : "")}{(int)Dashboard.RightArmor:D}"),
		KeyValuePair.Create("POWER", $"{(int)Dashboard.PowerPlant:D}"),
		KeyValuePair.Create("Driver", $"{State.RemainingDriverHealth:D}"),
		KeyValuePair.Create("Gunner", $"{State.RemainingGunnerHealth:D}"),
		KeyValuePair.Create("![#]", $"{Dashboard.ControlTokenCount}"),
		KeyValuePair.Create("![A]", $"{Dashboard.AceTokenCount}"),
	};

	public int ApplyArmorDamage(Sides side, int amount) => Dashboard.ApplyDamageToArmor(side, amount);

	public int ApplyDamage(int roundIndex, InternalDamageLevel level, Sides side, int amount)
	{
		// A null limit means no cap. Example: with limit 2 and amount 5, 2 is applied and 3 is
		// ignored; the 3 is added to whatever the target call returns.
		var damageApplied = Math.Min(level.Limit ?? amount, amount);
		var damageIgnored = amount - damageApplied;
		switch (level.Target)
		{
			// These targets keep the hit side.
			case InternalDamageTarget.Structure: case InternalDamageTarget.Accessory: case InternalDamageTarget.Weapon:
				{
					return damageIgnored + State.ApplyDamage(roundIndex, level.Target, side, damageApplied);
				}
			// Crew targets are not tied to a side, so Sides.None is passed.
			case InternalDamageTarget.Crew: case InternalDamageTarget.Driver: case InternalDamageTarget.Gunner:
				{
					return damageIgnored + State.ApplyDamage(roundIndex, level.Target, Sides.None, damageApplied);
				}
			case InternalDamageTarget.PowerPlant:
				{
					// For power plant, tires and fire, State.ApplyReplacementDamage first adjusts
					// the amount, and only its result reaches the Dashboard.
					damageApplied = State.ApplyReplacementDamage(roundIndex, level.Target, Sides.None, damageApplied);
					return damageIgnored + Dashboard.ApplyDamageToPowerPlant(damageApplied);
				}
			case InternalDamageTarget.Tires:
				{
					damageApplied = State.ApplyReplacementDamage(roundIndex, level.Target, Sides.None, damageApplied);
					return damageIgnored + Dashboard.ApplyDamageToTires(damageApplied);
				}
			case InternalDamageTarget.Fire:
				{
					damageApplied = State.ApplyReplacementDamage(roundIndex, level.Target, side, damageApplied);
					return damageIgnored + Dashboard.ApplyDamageAsFire(side, damageApplied);
				}
			case InternalDamageTarget.OppositeArmor:
				{
					// Damage goes to the armor facing away from the hit, for example Left to
					// Right. Sides.None or any other value throws.
					var oppositeSide = side switch
					{
						Sides.Front => Sides.Back,
						Sides.Back => Sides.Front,
						Sides.Left => Sides.Right,
						Sides.Right => Sides.Left,
						_ => throw new NotImplementedException()
					};
					return damageIgnored + Dashboard.ApplyDamageToArmor(oppositeSide, damageApplied);
				}
			default: throw new NotImplementedException();
		}
	}
}

public struct CarPlacement
{
	public Car Car { get; init; }
	public Placement Placement { get; init; }
}
