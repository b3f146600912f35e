/*
 * Weapon cards build their attack data from the concrete class's Attack and Special attributes in
 * the constructor. It sets the dice, fixed bonus and wrench damage type, and precomputes damage
 * statistics and a stat summary string for card text. A class without an Attack attribute gets
 * RollRequest.None, an empty summary and null statistics. At play time, GetAttackDamage and
 * GetDamageCount turn a rolled IconCount into damage. The first caps fire, blast or paint from
 * wrenches at one token, while the second counts every wrench.
 */
using Jallalio.CarWars.Rules;

namespace Jallalio.CarWars.Cards
{
    public abstract class WeaponCard : Card
    {
        public RollRequest AttackDice { get; protected init; }
        public AttackResult AttackPlus { get; protected init; }
        public Damage? WrenchDamage { get; protected init; }

        public string StatSummary { get; }
        public Statistics? DamageStatstics { get; }
        public float? SpecialDamageMean { get; }

        public string? SpecialDamageType => WrenchSpecial();

        protected WeaponCard() : base()
        {
            // GetType returns the derived card class, so the attributes read are those declared on
            // a class such as SpikeGun.
            Type type = GetType();
            WrenchDamage = type.GetAttribute<SpecialAttribute>()?.Value;

            if (type.GetAttribute<AttackAttribute>() is AttackAttribute attack)
            {
                AttackDice = RollRequest.Parse(attack.Value);
                AttackPlus = attack.Plus;

                // Statistics are computed with AttackResult.None as the extra, so the summary
                // reflects the printed card only.
                Statistics damageStatistics = GetDamageStatistics(attack.RollStatistics, AttackResult.None);
                DamageStatstics = damageStatistics;
                float mean = damageStatistics.Mean;

                // The special mean is the total mean minus the hit mean and the basic bonus: a
                // damage mean of 3.5, hit mean of 2.0 and basic bonus of 1 give 0.5. A zero result
                // becomes null, as does any result for a weapon whose wrench damage has no icon.
                SpecialDamageMean = ((mean - (attack.RollStatistics.Hit.Mean + attack.Plus.BasicCount)).NullIfDefault()?.NullIfValue(_ => WrenchSpecial() == null));

                // Without a special mean, the summary reads like "[1..5] ~3.50[*]", with the " "
                // fallback keeping one space before the mean.
                StatSummary = $"[{damageStatistics.Min}..{damageStatistics.Max}]" + (SpecialDamageMean?.ToString("0.00").Append(WrenchSpecial()).Wrap(" ~", " ") ?? " ") + $"~{damageStatistics.Mean.ToString("0.00")}[*]";
            }
            else
            {
                AttackDice = RollRequest.None;
                StatSummary = string.Empty;
            }
        }

        private string? Plus => AttackPlus.ToString().NullIfWhitespace()?.Append(" + ");

        protected override string? GetTextCardAttack(bool stats) => stats.IfRedacted(true) ? StatSummary : GetAttackText();
        public string GetAttackText() => (Plus + AttackDice.ToCardString()).IfRedacted("");
        /// <summary>
        /// Damage.Basic, like a missing Special attribute, yields null, so such weapons show no
        /// special icon and have no special mean.
        /// </summary>
        public string? WrenchSpecial()
        {
            if (WrenchDamage != null)
            {
                if (WrenchDamage == Damage.Fire) { return Icon.Damage.Fire; };
                if (WrenchDamage == Damage.Blast) { return Icon.Damage.Explosion; };
                if (WrenchDamage == Damage.Tire) { return Icon.Damage.Tire; };
                if (WrenchDamage == Damage.Paint) { return Icon.Damage.Paint; };
            }

            return null;
        }

        /// <summary>
        /// The sum is the fixed bonus plus any extra result, plus one or two more when a body line
        /// equals a tire-damage text constant. That sum then shifts the dice min, max and mean: a
        /// bonus of 1 on a roll of 0..4 with mean 2 gives 1..5 with mean 3. Wrench icons count only
        /// when WrenchDamage is set.
        /// </summary>
        public Statistics GetDamageStatistics(Icon<Statistics> roll, AttackResult extra)
        {
            int plus;
            Statistics damageDice;

            plus = AttackPlus.Sum() + extra.Sum();
            if (BodyText?.Any(o => o.EqualsAny(Text.AddOneTireDamage)) ?? false) { plus += 1; }
            if (BodyText?.Any(o => o.EqualsAny(Text.AddTwoTireDamage)) ?? false) { plus += 2; }
            damageDice = (WrenchDamage == null) ? roll.Hit : roll.HitOrWrench;

            return new()
            {
                Min = plus + damageDice.Min,
                Max = plus + damageDice.Max,
                Mean = plus + damageDice.Mean
            };
        }

        public AttackResult GetAttackDamage(IconCount icons)
        {
            sbyte basic = AttackPlus.BasicCount;
            sbyte tire = AttackPlus.TireCount;
            sbyte fire = AttackPlus.FireCount;
            sbyte blast = AttackPlus.BlastCount;
            sbyte paint = AttackPlus.PaintCount;

            basic += icons.Hit;
            // Checking Wrench > 0 keeps the capped cases from adding Wrench - 1, which would be
            // minus one, to basic when no wrench was rolled.
            if (WrenchDamage.HasValue && icons.Wrench > 0)
            {
                switch (WrenchDamage.Value)
                {
                    case Damage.Basic: basic += icons.Wrench; break;
                    case Damage.Tire: tire += icons.Wrench; break;
                    // One wrench becomes the single fire token and the rest become basic: 3
                    // wrenches with no fire bonus give fire 1 and basic +2. If the bonus already
                    // has fire, every wrench is basic.
                    case Damage.Fire:
                        if (fire < 1) { fire = 1; basic += (sbyte)(icons.Wrench - 1); }
                        else { basic += icons.Wrench; }
                        break;
                    case Damage.Blast:
                        if (blast < 1) { blast = 1; basic += (sbyte)(icons.Wrench - 1); }
                        else { basic += icons.Wrench; }
                        break;
                    case Damage.Paint:
                        if (paint < 1) { paint = 1; basic += (sbyte)(icons.Wrench - 1); }
                        else { basic += icons.Wrench; }
                        break;
                    // A Damage value not listed throws instead of having its wrench icons ignored.
                    default: throw new NotImplementedException();
                }
            }

            return basic * AttackResult.Basic + tire * AttackResult.Tire + fire * AttackResult.Fire + blast * AttackResult.Blast + paint * AttackResult.Paint;
        }

        /// <summary>
        /// Unlike GetAttackDamage, every wrench counts in its damage type with no cap, so 3 fire
        /// wrenches give fire 3. No zero-wrench guard is needed because adding 0 changes nothing.
        /// </summary>
        public DamageCount GetDamageCount(IconCount icons)
        {
            sbyte basic = AttackPlus.BasicCount;
            sbyte tire = AttackPlus.TireCount;
            sbyte fire = AttackPlus.FireCount;
            sbyte blast = AttackPlus.BlastCount;
            sbyte paint = AttackPlus.PaintCount;

            basic += icons.Hit;
            if (WrenchDamage.HasValue)
            {
                switch (WrenchDamage.Value)
                {
                    case Damage.Basic: basic += icons.Wrench; break;
                    case Damage.Tire: tire += icons.Wrench; break;
                    case Damage.Fire: fire += icons.Wrench; break;
                    case Damage.Blast: blast += icons.Wrench; break;
                    case Damage.Paint: paint += icons.Wrench; break;
                    default: throw new NotImplementedException();
                }
            }

            return new()
            {
                Basic = new(Damage.Basic, basic), Tire = new(Damage.Tire, tire),
                Fire = new(Damage.Fire, fire), Blast = new(Damage.Blast, blast),
                Paint = new(Damage.Paint, paint)
            };
        }
    }
}
