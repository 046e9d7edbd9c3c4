/// <summary>
/// The playable characters. A value is the character's id: it indexes Settings.CharacterCost, so
/// the values must stay 0..18 in this order.
/// </summary>
public enum CharacterType
{
    GumDrop = 0,
    SmellyCat = 1,
    Cupcake = 2,
    Marshmallow = 3,
    Donut = 4,
    Lollipop = 5,
    Cookie = 6,
    Pancake = 7,
    Muffin = 8,
    Pudding = 9,
    Waffle = 10,
    Toffee = 11,
    Brownie = 12,
    Macaron = 13,
    Churro = 14,
    Pretzel = 15,
    Popcorn = 16,
    Nougat = 17,
    Truffle = 18
}
