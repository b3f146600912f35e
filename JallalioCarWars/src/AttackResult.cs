/*
 * Counts how many of each of five damage kinds an attack yields, as a readonly value with sbyte
 * counts. The one-unit presets scale and combine through the + and * operators. Negate uses them
 * to subtract shield hits, first from tire damage and then from basic damage. Results render three
 * ways: ToString with icons, Markdown with counts and '!' prefixes, and ToNerdFontString, which
 * rewrites ToString's icons.
 */
using System.Collections.Generic;

namespace Jallalio.CarWars
{
    public readonly struct AttackResult
    {
        public static readonly AttackResult None = new AttackResult(basic: 0, tire: 0, blast: 0, fire: 0, paint: 0);

        public static readonly AttackResult Basic = new AttackResult(basic: 1, tire: 0, blast: 0, fire: 0, paint: 0);

        public static readonly AttackResult Tire = new AttackResult(basic: 0, tire: 1, blast: 0, fire: 0, paint: 0);

        public static readonly AttackResult Fire = new AttackResult(basic: 0, tire: 0, blast: 0, fire: 1, paint: 0);

        public static readonly AttackResult Blast = new AttackResult(basic: 0, tire: 0, blast: 1, fire: 0, paint: 0);

        public static readonly AttackResult Paint = new AttackResult(basic: 0, tire: 0, blast: 0, fire: 0, paint: 1);

        public sbyte BasicCount { get; init; }

        public sbyte TireCount { get; init; }

        public sbyte FireCount { get; init; }

        public sbyte BlastCount { get; init; }

        public sbyte PaintCount { get; init; }

        /// <summary>
        /// The parameters run basic, tire, fire, blast, paint, which differs from the presets'
        /// argument order; the presets pass named arguments, so they still land on the right
        /// counts.
        /// </summary>
        private AttackResult(sbyte basic = 0, sbyte tire = 0, sbyte fire = 0, sbyte blast = 0, sbyte paint = 0)
        {
            this.BasicCount = basic;
            this.TireCount = tire;
            this.FireCount = fire;
            this.BlastCount = blast;
            this.PaintCount = paint;
        }

        /// <summary>
        /// Each count pair is added as int and cast back to sbyte; in an unchecked context a sum
        /// above 127 wraps to a negative count.
        /// </summary>
        public static AttackResult operator +(AttackResult a, AttackResult b) => new AttackResult()
        {
            BasicCount = (sbyte)(a.BasicCount + b.BasicCount),
            TireCount = (sbyte)(a.TireCount + b.TireCount),
            FireCount = (sbyte)(a.FireCount + b.FireCount),
            BlastCount = (sbyte)(a.BlastCount + b.BlastCount),
            PaintCount = (sbyte)(a.PaintCount + b.PaintCount),
        };

        /// <summary>
        /// Forwards to the sbyte-first overload, which widens to int and reaches the int overload
        /// that does the scaling.
        /// </summary>
        public static AttackResult operator *(AttackResult a, sbyte multiple) => multiple * a;

        public static AttackResult operator *(sbyte multiple, AttackResult a) => (int)multiple * a;

        /// <summary>
        /// Scales every count. A negative multiple gives negative counts, which is how Negate
        /// subtracts: -2 * Tire has TireCount -2.
        /// </summary>
        public static AttackResult operator *(int multiple, AttackResult a) => new AttackResult()
        {
            BasicCount = (sbyte)(a.BasicCount * multiple),
            TireCount = (sbyte)(a.TireCount * multiple),
            FireCount = (sbyte)(a.FireCount * multiple),
            BlastCount = (sbyte)(a.BlastCount * multiple),
            PaintCount = (sbyte)(a.PaintCount * multiple),
        };

        /// <summary>
        /// The format "#;-#;" has an empty zero section, and the icon goes through NullIf on a zero
        /// count, so a zero count yields no text; a count of 3 gives "3" followed by the basic
        /// icon.
        /// </summary>
        private string? BasicString => this.BasicCount.X(o => $"{o:#;-#;}{Icon.Damage.Basic.NullIf(oo => o is 0)}").NullIfWhitespace();

        private string? TireString => this.TireCount.X(o => $"{o:#;-#;}{Icon.Damage.Tire.NullIf(oo => o is 0)}").NullIfWhitespace();

        private string? FireString => this.FireCount.X(o => $"{o:#;-#;}{Icon.Damage.Fire.NullIf(oo => o is 0)}").NullIfWhitespace();

        private string? ExplosionString => this.BlastCount.X(o => $"{o:#;-#;}{Icon.Damage.Explosion.NullIf(oo => o is 0)}").NullIfWhitespace();

        private string? PaintString => this.PaintCount.X(o => $"{o:#;-#;}{Icon.Damage.Paint.NullIf(oo => o is 0)}").NullIfWhitespace();

        /// <summary>
        /// Emits parts in the order blast, fire, paint, tire, basic. Blast, fire and paint drop the
        /// number when it is 1 and print nothing when negative, while tire and basic print any
        /// nonzero count, negatives included.
        /// </summary>
        private IEnumerable<string> MarkdownSequence()
        {
            if (this.BlastCount > 1)
            {
                yield return $"{this.BlastCount} !{Icon.Damage.Explosion}";
            }

            if (this.BlastCount is 1)
            {
                yield return $"!{Icon.Damage.Explosion}";
            }

            if (this.FireCount > 1)
            {
                yield return $"{this.FireCount} !{Icon.Damage.Fire}";
            }

            if (this.FireCount is 1)
            {
                yield return $"!{Icon.Damage.Fire}";
            }

            if (this.PaintCount > 1)
            {
                yield return $"{this.PaintCount} !{Icon.Damage.Paint}";
            }

            if (this.PaintCount is 1)
            {
                yield return $"!{Icon.Damage.Paint}";
            }

            if (this.TireCount != 0)
            {
                yield return $"{this.TireCount} !{Icon.Damage.Tire}";
            }

            if (this.BasicCount != 0)
            {
                yield return $"{this.BasicCount} {Icon.Damage.BasicMarkdown}";
            }
        }

        public string Markdown() => string.Join(" + ", this.MarkdownSequence());

        /// <summary>
        /// Joins only the non-null parts with " + ", in the same blast-first order as Markdown.
        /// </summary>
        public override string ToString() => string.Join(" + ", new[] { this.ExplosionString, this.FireString, this.PaintString, this.TireString, this.BasicString }.WhereNotNull());

        /// <summary>
        /// The leading space lets " 1" plus an icon match the first part as well as those after " +
        /// ". A count of exactly 1 for fire, blast or paint therefore loses its digit, while 11 or
        /// -1 stays as it is; TrimStart removes the added space.
        /// </summary>
        public string? ToNerdFontString() => (" " + this.ToString())
            .Replace(Icon.Damage.Basic, Icon.Damage.NerdFont.Basic)
            .Replace(Icon.Damage.Tire, Icon.Damage.NerdFont.Tire)
            .Replace(" 1" + Icon.Damage.Fire, " " + Icon.Damage.NerdFont.Fire)
            .Replace(" 1" + Icon.Damage.Explosion, " " + Icon.Damage.NerdFont.Explosion)
            .Replace(" 1" + Icon.Damage.Paint, " " + Icon.Damage.NerdFont.Paint)
            .NullIfWhitespace()?.TrimStart();

        /// <summary>
        /// Only positive counts are tested, so a result whose counts are all zero or negative
        /// reports false.
        /// </summary>
        public bool Any() => this.BasicCount > 0 || this.TireCount > 0 || this.FireCount > 0 || this.BlastCount > 0 || this.PaintCount > 0;

        /// <summary>
        /// Fire and blast are left out, matching Negate, which only reduces tire and basic counts.
        /// </summary>
        public bool AnyDefendable() => this.BasicCount > 0 || this.TireCount > 0 || this.PaintCount > 0;

        /// <summary>
        /// Returns int, so the total does not wrap at sbyte range; negative counts lower it.
        /// </summary>
        public int Sum() => this.BasicCount + this.TireCount + this.FireCount + this.BlastCount + this.PaintCount;

        /// <summary>
        /// Shields cancel tire damage first, then basic damage; fire, blast and paint are never
        /// reduced, and shields left over are dropped. With Tire 1, Basic 3 and 2 shields, tire
        /// falls to 0 leaving 1 shield, then Basic 3 &gt;= 1 returns Basic 2.
        /// </summary>
        public AttackResult Negate(int shieldCount)
        {
            var result = this;

            if (shieldCount == 0)
            {
                return result;
            }

            if (this.TireCount >= shieldCount)
            {
                return result + (-shieldCount * Tire);
            }

            if (this.TireCount > 0)
            {
                shieldCount -= this.TireCount;
                result += -this.TireCount * Tire;
            }

            if (this.BasicCount >= shieldCount)
            {
                return result + (-shieldCount * Basic);
            }

            if (this.BasicCount > 0)
            {
                shieldCount -= this.BasicCount;
                result += -this.BasicCount * Basic;
            }

            return result;
        }
    }
}
