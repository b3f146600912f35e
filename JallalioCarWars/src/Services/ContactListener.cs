/*
 * Tracks which pairs of bodies are in solid contact, logging each new collision and reporting it
 * through ContactCallback. BeginContact adds a pair to TouchingBodies, but EndContact only queues
 * it in RemovalCandidates. The pair leaves TouchingBodies only when
 * ProcessPendingCollisionRemovals confirms the bodies no longer touch, and
 * IgnorePendingCollisionRemovals drops the whole queue instead. A pair that touches again before
 * that check cancels its own removal.
 */
using Box2DSharp.Collision.Collider;
using Box2DSharp.Dynamics;
using Box2DSharp.Dynamics.Contacts;

namespace Jallalio.CarWars.Services;

internal class ContactListener : IContactListener
{
    public GameService GameService { get; init; }

    public IMarkdownLogger Log { get; init; }

    /// <summary>
    /// Invoked only when a pair is newly recorded, not when BeginContact repeats for a pair already
    /// touching.
    /// </summary>
    public Action<Contact> ContactCallback { get; set; }

    private List<(Body A, Body B)> TouchingBodies { get; } = [];

    private List<(Body A, Body B)> RemovalCandidates { get; } = [];

    public bool HasTouchingBodies => TouchingBodies.Any();

    /// <summary>
    /// Yields the other body of each recorded pair that includes body; NullIf gives null when A is
    /// body, so B is taken instead.
    /// </summary>
    public IEnumerable<Body> Touches(Body body) => TouchingBodies.Where(o => o.A == body || o.B == body).Select(o => o.A.NullIf(oo => oo == body) ?? o.B);

    /// <inheritdoc />
    public void BeginContact(Contact contact)
    {
        // Sensor overlaps never count as collisions.
        if (contact.FixtureA.IsSensor || contact.FixtureB.IsSensor) { return; }

        Body a = contact.FixtureA.Body;
        Body b = contact.FixtureB.Body;

        // A pair that ends and then begins again before removals are processed keeps its existing
        // entry, so no second collision is reported.
        int removalCandidateCount = RemovalCandidates.RemoveAll(o => Same(o, (a, b)));
        if (removalCandidateCount > 0)
        {
            Log.Debug($"- Invalidated removal candidate for contact *{StringUtility.EscapeMarkdown(a.UserData.ToString())}* and *{StringUtility.EscapeMarkdown(b.UserData.ToString())}*");
        }

        if (TouchingBodies.Any(o => Same(o, (a, b)))) { return; }

        TouchingBodies.Add((a, b));

        Log.Line($"- **COLLISION!!!** *{StringUtility.EscapeMarkdown(a.UserData.ToString())}* and *{StringUtility.EscapeMarkdown(b.UserData.ToString())}*");
        ContactCallback?.Invoke(contact);
    }

    /// <inheritdoc />
    public void EndContact(Contact contact)
    {
        // Only queues an end when a non-sensor fixture separates from a fixture tagged "skin";
        // every other separation is ignored.
        if ((contact.FixtureA.IsSensor || contact.FixtureB.UserData is not "skin")
            && (contact.FixtureB.IsSensor || contact.FixtureA.UserData is not "skin")) { return; }

        Body a = contact.FixtureA.Body;
        Body b = contact.FixtureB.Body;

        if (RemovalCandidates.Any(o => Same(o, (a, b)))) { return; }

        Log.Debug($"- Adding removal candidate ({RemovalCandidates.Count + 1}) for contact between *{StringUtility.EscapeMarkdown(a.UserData.ToString())}* and *{StringUtility.EscapeMarkdown(b.UserData.ToString())}*");

        RemovalCandidates.Add((a, b));
    }

    public void IgnorePendingCollisionRemovals()
    {
        if (!RemovalCandidates.Any()) { return; }

        Log.Debug($"- Ignoring {RemovalCandidates.Count} contact removal candidates.");

        RemovalCandidates.Clear();
    }

    public void ProcessPendingCollisionRemovals()
    {
        // Walking from the highest index down keeps the lower indices valid after each RemoveAt:
        // with candidates at 0, 1 and 2, removing 2 first leaves 0 and 1 where they were.
        IndexedValue<(Body A, Body B)>[] candidates = RemovalCandidates.Indexed().OrderByDescending(o => o.Index).ToArray();
        for (int i = 0; i < candidates.Length; i++)
        {
            IndexedValue<(Body A, Body B)> candidate = candidates[i];
            // If A's Touches() still yields B, the candidate stays queued for a later pass.
            if (candidate.Value.A.Touches().Any(o => o == candidate.Value.B))
            {
                Log.Debug($"- Still touching between *{StringUtility.EscapeMarkdown(candidate.Value.A.UserData.ToString())}* and *{StringUtility.EscapeMarkdown(candidate.Value.B.UserData.ToString())}*.");
                continue;
            }

            RemovalCandidates.RemoveAt(candidate.Index);
            TouchingBodies.RemoveAll(o => Same(o, candidate.Value));

            Log.Line($"- End of contact between *{StringUtility.EscapeMarkdown(candidate.Value.A.UserData.ToString())}* and *{StringUtility.EscapeMarkdown(candidate.Value.B.UserData.ToString())}*.");
        }
    }

    /// <summary>
    /// Order-insensitive pair equality, so (a, b) and (b, a) match.
    /// </summary>
    private bool Same((Body A, Body B) a, (Body A, Body B) b) => (a.A == b.A && a.B == b.B) || (a.A == b.B && a.B == b.A);

    /// <inheritdoc />
    public void PreSolve(Contact contact, in Manifold manifold) { }

    /// <inheritdoc />
    public void PostSolve(Contact contact, in ContactImpulse impulse) { }
}
