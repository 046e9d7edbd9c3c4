using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A row of the friends leaderboard: a user's name, score and picture.
/// </summary>
public class FBFriendLeaderboardObject : MonoBehaviour
{
    public int score;
    public TextMeshProUGUI scoretext;
    [SerializeField] private TextMeshProUGUI nameText;

    /// <summary>
    /// Shows the user's picture.
    /// </summary>
    [SerializeField] private Image picture;

    /// <summary>
    /// Links the row to the user, so a picture or score arriving later reaches it.
    /// </summary>
    public void Initialize(FacebookUser user)
    {
        user.fbldb = this;
        nameText.text = user.name;
        score = user.score;
        scoretext.text = score.ToString();
        Texture texture = user.pic != null ? user.pic : user.botPic;
        if (texture != null)
        {
            SetImage((Texture2D)texture);
        }
    }

    public void SetImage(Texture2D texture)
    {
        picture.sprite = Sprite.Create(texture, new Rect(0f, 0f, texture.width, texture.height), new Vector2(0.5f, 0.5f));
    }
}
