/*
 * Bit flags that pick the active bot rules, so members combine with bitwise OR; the last three
 * members are preset combinations.
 */
using System;

namespace Jallalio.CarWars
{
	[Flags]
	public enum BotRules : short
	{
		None = 0,
		BonusToken			= 1<<0,
		AvoidCollisions		= 1<<1,
		Desperate			= 1<<4,
		Aggressive			= 1<<5,
		Balanced			= 1<<6,
		Defensive			= 1<<7,
		CharlesDeMar		= 1<<8,
		GoodDog				= 1<<9,
		StartDesperate		= 1<<12,
		IsSomethingBurning	= 1<<13,
		/// <summary>
		/// BaseRules also sets bits 2 and 3, which have no named member of their own.
		/// </summary>
		BaseRules			= None|BonusToken|AvoidCollisions|1<<2|1<<3,
		StandardBots		= Desperate|Aggressive|Balanced|Defensive,
		Standard			= BaseRules|StandardBots,
	}
}
