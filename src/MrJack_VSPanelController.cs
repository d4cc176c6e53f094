/*
 * VS intro before a match. Start loads avatars through AsyncImageDownload and names from
 * MrJack_Map, with the opponent on the left and the local player on the right. ShowVSPanel plays a
 * DOTween sequence that slides the panels in, shakes, pops the VS mark, holds, then squashes and
 * lifts everything away. Its final callback destroys the panel and passes the JSON data to
 * ToastRole, so the role toast follows the animation.
 */
using DG.Tweening;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

public class MrJack_VSPanelController : MonoBehaviour {

    private static MrJack_VSPanelController _instance = null;

    private static readonly object _lockHelper = new object();

    public Image _leftAvatarImage;
    public Image _rightAvatarImage;
    public Text _leftNickName;
    public Text _rightNickName;

    public Transform _leftPlayerPanel;
    public Transform _rightPlayerPanel;
    public Transform _vsPanel;

    /// <summary>
    /// The private constructor blocks new; the instance comes from the prefab added in Instance.
    /// </summary>
    private MrJack_VSPanelController() { }

    public static MrJack_VSPanelController Instance
    {
        get
        {
            if (_instance == null)
            {
                lock (_lockHelper)
                {
                    if (_instance == null)
                    {
                        _instance = MrJack_PanelMainUIController.Instance.AddUI(MrJack_PanelMainUIController.UILayer.L_Top, "VSPanel", 100).GetComponent<MrJack_VSPanelController>();
                    }
                }
            }
            return _instance;
        }
    }

    void Start()
    {
        _leftAvatarImage.GetComponent<AsyncImageDownload>().SetAsyncImage(MrJack_Map.otherIconUrl, _leftAvatarImage);
        _leftNickName.text = MrJack_Map.otherNickName;
        _rightAvatarImage.GetComponent<AsyncImageDownload>().SetAsyncImage(MrJack_Map.myIconUrl, _rightAvatarImage);
        _rightNickName.text = MrJack_Map.myNickName;
    }

    /// <summary>
    /// 显示VS 动图
    /// </summary>
    public void ShowVSPanel(JsonData data)
    {
        // Each target X is half this panel's width minus a 50-unit margin minus half the player
        // panel's width. A width of 1334 with a 400-wide panel gives 667 - 50 - 200 = 417, used as
        // -417 on the left.
        float lefttargetPos = GetComponent<RectTransform>().sizeDelta.x / 2 - 50 - _leftPlayerPanel.GetComponent<RectTransform>().sizeDelta.x / 2;
        float rightargetPos = GetComponent<RectTransform>().sizeDelta.x / 2 - 50 - _rightPlayerPanel.GetComponent<RectTransform>().sizeDelta.x / 2;

        Sequence seq = DOTween.Sequence();

        // Slides run 0–0.5 s, shakes 0.5–1.0 s, the VS pop 1.0–1.3 s, and a 2 s scale to the same
        // size holds until 3.3 s. Squashes run from 3.3 s. The right panel and VS lift from the
        // absolute Insert time 3.4 s, but the left lift is appended at 3.5 s, so the callback
        // fires at 4.0 s. Tweens with SetUpdate(true) ignore Time.timeScale; the shakes and VS
        // scales do not.
        seq.Append(_leftPlayerPanel.DOLocalMoveX(-lefttargetPos, 0.5f).SetUpdate(true).SetEase(Ease.InCubic))
            .Insert(0,_rightPlayerPanel.DOLocalMoveX(rightargetPos, 0.5f).SetUpdate(true).SetEase(Ease.InCubic))
            .Append(_leftPlayerPanel.transform.DOShakePosition(0.5f, new Vector3(10, 0, 0), 20))
            .Insert(0.5f, _leftPlayerPanel.transform.DOShakePosition(0.5f, new Vector3(10, 0, 0), 20))
            .Append(_vsPanel.DOScale(Vector3.one, 0.3f).SetEase(Ease.OutBack))
            .Append(_vsPanel.DOScale(Vector3.one, 2))
            .Append(_leftPlayerPanel.DOScale(new Vector3(0.1f, 1, 1), 0.2f).SetUpdate(true))
            .Insert(3.3f, _rightPlayerPanel.DOScale(new Vector3(0.1f, 1, 1), 0.2f).SetUpdate(true))
            .Insert(3.3f, _vsPanel.DOScale(new Vector3(0.1f, 1, 1), 0.2f).SetUpdate(true))
            .Append(_leftPlayerPanel.DOLocalMoveY(1000, 0.5f).SetUpdate(true))
            .Insert(3.4f, _rightPlayerPanel.DOLocalMoveY(1000, 0.5f).SetUpdate(true))
            .Insert(3.4f, _vsPanel.DOLocalMoveY(1000, 0.5f).SetUpdate(true))
            .AppendCallback(delegate ()
            {
                Destroy(this.gameObject);
                MrJack_GameDefaultManager.Instance._mapScript.ToastRole(data);
            });
    }

    void Update()
    {

    }
}
