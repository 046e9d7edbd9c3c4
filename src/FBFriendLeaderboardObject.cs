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
        SetImage((Texture2D)(user.pic != null ? user.pic : user.botPic));
    }

    /// <summary>
    /// Shows the picture; none (a failed download) leaves the image empty.
    /// </summary>
    public void SetImage(Texture2D texture)
    {
        picture.sprite = texture != null ? Sprite.Create(texture, new Rect(0f, 0f, texture.width, texture.height), new Vector2(0.5f, 0.5f)) : null;
    }
}
