using TMPro;
using UnityEngine;

/// <summary>
/// A row of the friends leaderboard: a user's name, score and picture.
/// </summary>
public class FBFriendLeaderboardObject : MonoBehaviour
{
    public int score;
    public TextMeshProUGUI scoretext;
    [SerializeField] private TextMeshProUGUI nameText;

    /// <summary>
    /// The picture shown (the stand-in's Sprite cannot be made from a texture, so the row keeps it).
    /// </summary>
    private Texture picture;

    /// <summary>
    /// Links the row to the user, so a picture or score arriving later reaches it.
    /// </summary>
    public void Initialize(FacebookUser user)
    {
        user.fbldb = this;
        nameText.text = user.name;
        score = user.score;
        scoretext.text = score.ToString();
        picture = user.pic != null ? user.pic : user.botPic;
    }

    public void SetImage(Texture2D texture)
    {
        picture = texture;
    }
}
