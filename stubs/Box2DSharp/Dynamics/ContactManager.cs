// A stand-in for the Box2DSharp physics engine: the world's contacts, one per fixture pair whose bounds overlap.
using Box2DSharp.Dynamics.Contacts;

namespace Box2DSharp.Dynamics;

public class ContactManager
{
    private readonly List<Contact> contacts = [];
    private readonly Dictionary<(Fixture, Fixture), Contact> byPair = [];

    public IReadOnlyList<Contact> ContactList => contacts;

    internal Contact? Find(Fixture a, Fixture b) => byPair.GetValueOrDefault((a, b));

    internal Contact Add(Fixture a, Fixture b)
    {
        var contact = new Contact(a, b);
        contacts.Add(contact);
        byPair.Add((a, b), contact);
        return contact;
    }

    internal void Remove(Contact contact)
    {
        contacts.Remove(contact);
        byPair.Remove((contact.FixtureA, contact.FixtureB));
    }
}
