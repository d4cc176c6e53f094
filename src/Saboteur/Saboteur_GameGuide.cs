/*
 * Runs a scripted tutorial for the Saboteur table by driving the real game UI with locally built
 * messages instead of server traffic. A queue of Step values is consumed one at a time by
 * ExecuteStep. Each step slides in or rewrites the description panel, points the guide mask and an
 * arrow image at one control, and installs either ContinueCallback or actionFinishCallback to
 * decide what advances the queue. Instance() queues the intro steps. OnClick_Switch appends one
 * lesson plus a return to the lesson menu, so lessons repeat until Quit is pressed. A lesson's
 * confirm step builds a turn-result JSON message, calls EndTurn, and feeds the message to the
 * receiver as if the server had sent it.
 */
using DG.Tweening;
using LitJson;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Saboteur
{
    /// <summary>
    /// Expected on the GameObject named GameRoot. Instance() only looks it up there and never
    /// creates one, so a missing object or component makes that lookup or the queue setup throw.
    /// </summary>
    public class Saboteur_GameGuide : MonoBehaviour
    {
        /// <summary>
        /// Cached by Instance(). Unity's overloaded null check treats a destroyed component as
        /// null, so after the object is destroyed a new lookup and a new step queue are made.
        /// </summary>
        private static Saboteur_GameGuide instance;
        private int userid = -1;

        /// <summary>
        /// guideRoot holds the arrow images, looked up by name such as ImageArrow10-1. discribeRoot
        /// is the sliding panel with a Text child and ButtonContinue. The two masks are the
        /// overlays chosen by MaskMod. switchRoot holds the lesson buttons, and OnClick_Switch uses
        /// its child index.
        /// </summary>
        [SpaceAttribute]
        public Transform guideRoot, discribeRoot, maskAlpha0, maskAlpha5, switchRoot;
        /// <summary>
        /// Every interactive step moves the highlight target with SetGuideMask. The menu and
        /// hand-card setup clear it with ResetGuideMask.
        /// </summary>
        public Saboteur_RaycastPosControl guideMask;
        public Button BtnContinue, BtnQuit;
        /// <summary>
        /// Receives every canned and built message. StartGuide replaces whatever is assigned here
        /// with a new NetRecvMsgSaboteur, so the Inspector value is not the one used.
        /// </summary>
        public NetRecvMsgSaboteur recvSabotuer;
        public NetSendMsgSaboteur sendSaboteur;

        /// <summary>
        /// POS_UP, POS_MIDD and POS_DOWN give the panel's resting height. OUT_POS is added as an
        /// offset, and its x of -750 is where the panel sits when hidden. For POS_MIDD the panel
        /// starts at (-750, 324) and slides to (0, 324).
        /// </summary>
        readonly Vector3 POS_UP = new Vector3(0f, 548f);
        readonly Vector3 POS_MIDD = new Vector3(0f, 324f);
        readonly Vector3 POS_DOWN = new Vector3(0f, -158f);
        readonly Vector3 OUT_POS = new Vector3(-750f, 0f);

        /// <summary>
        /// Prompt texts. The number in each name matches the Step that shows it, so str10_3 goes
        /// with _10_03_PutCard. The exception is str2, which only PauseAnim shows.
        /// </summary>
        [SpaceAttribute]
        readonly string str1 = "欢迎来到矮人矿工，是否开始新手教程呢?";
        readonly string str2 = "系统会根据游戏人数为每位玩家随机分配角色.";
        readonly string str3 = "游戏过程中随时可以点击《卡牌介绍》按钮查看卡牌功能.";
        readonly string str4_1 = "这里显示你的身份，好人目标是找到宝藏，坏人尽量阻止好人找到宝藏.";
        readonly string str4_2 = "这里显示牌库剩余数量，牌库抽空游戏会立即结束.";
        readonly string str4_3 = "这里显示三个宝藏位置，真正的宝藏随机在其中一个位置.";
        readonly string str4_4 = "这里显示起始位置，玩家把道路从这里连接到宝藏";
        readonly string str4_5 = "这里显示你的手牌，在每一回合必须打出或者弃掉一张卡牌,回合结束时,系统将自动抽取一张卡牌.";
        readonly string str5 = "游戏中共有拼接,偷看,塌方,禁手,解手,弃牌共6种操作,点击进入了解详情";
        readonly string str10_1 = "拼接道路是最主要的操作方式,首先点击T型道路的卡牌.";
        readonly string str10_2 = "地图上浅黄色方块表示选中卡牌可以放置的区域,也就是道路能连通的区域,现在请点击起点上方的位置放置卡牌.";
        readonly string str10_3 = "点击卡牌中间可以切换卡牌拼接的方向，没有旋转标识说明当前卡牌不可旋转";
        readonly string str10_4 = "点击绿色对勾确认卡牌拼接位置.";
        readonly string str10_5 = "卡牌拼接教学就结束了,点击确定按钮返回.";
        readonly string str11_1 = "游戏进行中可以通过偷看卡来获取终点宝藏的信息,每次打出偷看卡可以偷看任意位置宝藏一次.首先点击手牌中的偷看卡.";
        readonly string str11_2 = "点击屏幕最中间位置的宝藏进行查看.";
        readonly string str11_3 = "点击绿色对勾确认选择.";
        readonly string str11_4 = "恭喜你发现真正宝藏的位置，这将对你后续的操作非常有帮助！偷看宝藏的教学就结束了,点击确定按钮返回.";
        readonly string str12_1 = "塌方卡用来删除地图中的一块道路.首先点击手牌中的塌方卡.";
        readonly string str12_2 = "点击地图中起点上方的十字型道路.";
        readonly string str12_3 = "点击绿色对勾确认选择.";
        readonly string str12_4 = "塌方卡既可以帮助坏人破坏关键的通道,也可以帮助好人炸掉阻挡道路的死胡同,请根据角色妥善使用.塌方卡的教学就结束了,点击确定按钮返回.";
        readonly string str13_1 = "游戏中禁手卡一共有'破坏灯','破坏镐','破坏车'三种,被禁手的玩家会获得禁手状态,被禁手的玩家不能拼接地图,每位玩家身上的每种禁手状态最多只能存在一个.";
        readonly string str13_2 = "首先点击手牌中'破坏灯'的禁手卡.";
        readonly string str13_3 = "点击2号玩家面板进行选择.";
        readonly string str13_4 = "游戏过程中小心使用禁手卡,千万不要把自己队友禁手掉啊！禁手卡的教学就结束了,点击确定按钮返回.";
        readonly string str14_1 = "相对于禁手卡,游戏中还有相应的解手卡用来解除禁手状态,普通的解手卡只能解除对应的一种状态,高级的解手卡可以选择两种状态的一种进行解除.";
        readonly string str14_2 = "手牌中就包含了两种解手卡,一种普通卡来'修复灯',一种高级卡用来'修复灯'或'修复车'.";
        readonly string str14_3 = "点击手牌中的高级修复卡.";
        readonly string str14_4 = "点击2号玩家面板进行选择.";
        readonly string str14_5 = "点击矿车图标";
        readonly string str14_6 = "点击确定按钮";
        readonly string str14_7 = "这样2号玩家身上'破坏车'的禁手状态就被移除了,解手操作教学就结束了,点击确定按钮返回";
        readonly string str15_1 = "当无法打出卡牌或者玩家策略不希望打出卡牌时,允许采取弃牌操作,首先请点击选择左边第一张卡牌.";
        readonly string str15_2 = "点击卡牌后,屏幕右下角出现弃牌的按钮,点击弃牌按钮进行弃牌";
        readonly string str15_3 = "需要提醒的是,在游戏进行中如果玩家超时未操作,系统会自动弃掉玩家手牌的第一张卡牌.弃牌的教学就结束了,点击确定按钮返回.";

        /// <summary>
        /// Set by the current step and not invoked in this class. Whoever calls it passes a
        /// JsonData. The handler either ends the step through StepEndCallback or replaces itself
        /// with the next stage. Confirm-step handlers write into the passed data and reuse it as
        /// the message body, so the caller's object is changed.
        /// </summary>
        public System.Action<JsonData> actionFinishCallback;
        /// <summary>
        /// Optional cleanup that OnClick_Continue runs before the step advances. It is cleared
        /// after one run, so a later Continue press cannot repeat it.
        /// </summary>
        public System.Action ContinueCallback;
        /// <summary>
        /// animPause marks that PauseAnim froze the tweens, so the next Continue resumes them
        /// instead of dequeuing a step. hideDescribe decides whether Continue first slides the
        /// panel out. Steps that end a group of texts set it true. Steps followed by an in-place
        /// UpdataDiscrib set it false, so the panel stays on screen.
        /// </summary>
        bool animPause, hideDescribe;

        /// <summary>
        /// Lesson button sprites. OnClick_Switch puts index 1 on a button once its lesson is
        /// chosen, so the array needs at least two entries.
        /// </summary>
        [SpaceAttribute]
        public Sprite[] enterBtnBgs;

        /// <summary>
        /// Pending steps in order. Instance() seeds the intro sequence ending with _05_Switch.
        /// OnClick_Switch appends a lesson followed by another _05_Switch, which is how the menu
        /// comes back after every lesson.
        /// </summary>
        private Queue<Step> guideSteps;

        /// <summary>
        /// Overlay choice for AnimShowDiscribe. None hides both mask objects; Alpha0 and Alpha5
        /// each show exactly one of them.
        /// </summary>
        private enum MaskMod
        {
            None, Alpha0, Alpha5
        }

        /// <summary>
        /// Binds lazily to the component on GameRoot and seeds the queue only on that first
        /// binding. Later calls return the cached instance without touching the queue.
        /// </summary>
        public static Saboteur_GameGuide Instance()
        {
            if (instance == null)
            {
                instance = GameObject.Find("GameRoot").GetComponent<Saboteur_GameGuide>();
                // Intro order is: start prompt, role message, card help, five UI tour steps, then
                // the menu.
                Step[] steps = new Step[]{Step._01_Start,Step._02_ChooseRole,Step._03_CardBrief
                    ,Step._04_UIBrief_01,Step._04_UIBrief_02,Step._04_UIBrief_03,Step._04_UIBrief_04,Step._04_UIBrief_05 
                    ,Step._05_Switch};
                instance.guideSteps = new Queue<Step>(steps);
            }
            return instance;
        }

        /// <summary>
        /// Wires Quit and Continue to their handlers. OnClick_Switch is public and is not
        /// registered here.
        /// </summary>
        private void Start()
        {
            BtnQuit.onClick.AddListener(OnClick_Quit);
            BtnContinue.onClick.AddListener(OnClick_Continue);
            
            Button[] btns = switchRoot.GetComponentsInChildren<Button>();
        }
        /// <summary>
        /// Every tutorial state. The 01 to 06 values are the intro, menu and hand setup. The 10 to
        /// 15 groups are the six lessons, each a run of sub-steps that ExecuteStep handles one per
        /// dequeue.
        /// </summary>
        public enum Step
        {
            _01_Start,
            _02_ChooseRole,
            _03_CardBrief,
            _04_UIBrief_01,
            _04_UIBrief_02,
            _04_UIBrief_03,
            _04_UIBrief_04,
            _04_UIBrief_05,
            _05_Switch,
            _06_ActiveHandCard,
            _10_01_PutCard, _10_02_PutCard, _10_03_PutCard, _10_04_PutCard, _10_05_PutCard,
            _11_01_Peek, _11_02_peek, _11_03_Peek, _11_04_Peek,
            _12_01_Destroy, _12_02_Destroy, _12_03_Destroy, _12_04_Destroy,
            _13_01_Broke, _13_02_Broke, _13_03_Broke, _13_04_Broke,
            _14_01_Repair, _14_02_Repair, _14_03_Repair, _14_04_Repair, _14_05_Repair, _14_06_Repair, _14_07_Repair,
            _15_01_Remove,_15_02_Remove,_15_03_Remove
        }
        /// <summary>
        /// The step most recently dequeued by ExecuteStep.
        /// </summary>
        public Step step;
        /// <summary>
        /// Each flag becomes true when its lesson's first sub-step runs: actStep_1 for the _10
        /// group, through actStep_6 for the _15 group. Nothing here resets them. Once all six are
        /// set, _05_Switch shows and animates the frame on the Quit button.
        /// </summary>
        public bool actStep_1, actStep_2, actStep_3, actStep_4, actStep_5, actStep_6;

        /// <summary>
        /// Entry point that shows the guide layer, creates a fresh receiver and runs the first
        /// queued step. Instance() is called first because the queue is created only there. If the
        /// queue is already empty, no step runs.
        /// </summary>
        public void StartGuide()
        {
            Instance();
            guideRoot.gameObject.SetActive(true);
            recvSabotuer = new NetRecvMsgSaboteur();
            if (guideSteps.Count > 0)
            {
                ExecuteStep();
            }
        }
        private void GoToStep()
        {
        }

        private void InitPanelPlayerInfo()
        {
        }

        /// <summary>
        /// 描述
        /// </summary>
        private void AnimShowDiscribe(Vector3 pos, string textStr, MaskMod maskMod, System.Action callback)
        {
            // Only the overlay switches at once; the panel itself is animated below.
            switch (maskMod)
            {
                case MaskMod.None:
                    maskAlpha0.gameObject.SetActive(false);
                    maskAlpha5.gameObject.SetActive(false);
                    break;
                case MaskMod.Alpha0:
                    maskAlpha0.gameObject.SetActive(true);
                    maskAlpha5.gameObject.SetActive(false);
                    break;
                case MaskMod.Alpha5:
                    maskAlpha0.gameObject.SetActive(false);
                    maskAlpha5.gameObject.SetActive(true);
                    break;
            }
            // Jumps the panel to the target height but 750 units left of the target x, and fills
            // in its text while it is there.
            discribeRoot.localPosition = pos + OUT_POS;
            discribeRoot.Find("Text").GetComponent<Text>().text = textStr;
            // Slides only x back to pos.x over 0.5 seconds at constant speed. The callback runs
            // when the slide completes, so buttons and arrows enabled in it appear once the panel
            // has arrived.
            discribeRoot.DOLocalMoveX(pos.x, 0.5f).SetEase(Ease.Linear).OnComplete(() =>
                {
                    callback?.Invoke();
                });
        }

        /// <summary>
        /// Rewrites the text without moving the panel. Used when an earlier step already left the
        /// panel on screen.
        /// </summary>
        private void UpdataDiscrib(string textStr)
        {
            discribeRoot.Find("Text").GetComponent<Text>().text = textStr;
        }

        /// <summary>
        /// 暂停动效
        /// </summary>
        public void PauseAnim()
        {
            // Pauses by id every tween playing at this moment. The describe slide started just
            // after is not among them, so it still plays.
            foreach (Tween tween in DOTween.PlayingTweens())
            {
                DOTween.Pause(tween.intId);
            }
            animPause = true;
            // Shows str2 with Continue. Because hideDescribe and animPause are both true, Continue
            // slides the panel out and then resumes the frozen tweens instead of advancing the
            // queue.
            AnimShowDiscribe(POS_DOWN, str2, MaskMod.Alpha0, () =>
             {
                 BtnContinue.gameObject.SetActive(true);
                 hideDescribe = true;
             });
        }
        /// <summary>
        /// 取消暂停动效
        /// </summary>
        private void UnpauseAnim()
        {
            Debug.Log("UnpauseAnim");
            animPause = false;
            // Resumes every tween DOTween lists as paused, whatever paused it.
            foreach (Tween tween in DOTween.PausedTweens())
            {
                DOTween.Play(tween.intId);
            }
        }

        private void AnimHideDiscribe(System.Action callback)
        {
            // Slides the panel back to x -750. The callback is attached with OnKill, which fires
            // when the tween is killed. With DOTween's default auto-kill that is right after
            // completion, and it also fires if the tween is killed early.
            discribeRoot.DOLocalMoveX(OUT_POS.x, 0.5f).SetEase(Ease.Linear).OnKill(() =>
            {
                callback?.Invoke();
            });
        }

        /// <summary>
        /// Runs the next queued step, or only logs when the queue is empty. Steps reach this from
        /// an actionFinishCallback handler, from OnClick_Continue, or after the slide-out in
        /// OnClick_Switch.
        /// </summary>
        public void StepEndCallback()
        {
            if (guideSteps.Count > 0)
            {
                ExecuteStep();
            }
            else
            {
                Debug.Log("guide over");
            }
        }

        private void ExecuteStep()
        {
            // Dequeue throws on an empty queue, so both callers check Count first.
            step = guideSteps.Dequeue();
            switch (step)
            {
                // Shows Quit and Continue together. hideDescribe true makes Continue slide the
                // panel out before the next step.
                case Step._01_Start:
                    AnimShowDiscribe(POS_MIDD, str1, MaskMod.Alpha0, () =>
                    {
                        BtnQuit.gameObject.SetActive(true);
                        BtnContinue.gameObject.SetActive(true);
                        hideDescribe = true;
                    });
                    break;
                case Step._02_ChooseRole:
                    // Replays step02JsonStr through the normal receive path, as raw text and also
                    // parsed into MessageBaseBean. This step installs no callback, so the queue
                    // moves on only when StepEndCallback or Continue is triggered from elsewhere.
                    recvSabotuer.RecvMessageInGame(step02JsonStr, JsonMapper.ToObject<MessageBaseBean>(step02JsonStr));
                    break;
                case Step._03_CardBrief:
                    // Two-stage step. The first action moves the highlight from ButtonExplain to
                    // the explain window's close button, swaps arrows, then replaces itself. The
                    // second action enables Continue. Each stage assigns actionFinishCallback, so
                    // the next invocation runs the following stage.
                    AnimShowDiscribe(POS_DOWN, str3, MaskMod.None, () =>
                    {
                        guideMask.SetGuideMask(Saboteur_GameRootControl.Instance().top.Find("ButtonExplain"));
                        guideRoot.Find("ImageArrow2-0").gameObject.SetActive(true);
                        actionFinishCallback = data =>
                        {
                            guideMask.SetGuideMask(Saboteur_GameRootControl.Instance().explainRoot.Find("Image/ButtonClose"));
                            guideRoot.Find("ImageArrow2-0").gameObject.SetActive(false);
                            guideRoot.Find("ImageArrow2-1").gameObject.SetActive(true);
                            actionFinishCallback = jsonData =>
                            {
                                guideMask.SetGuideMask(discribeRoot.Find("ButtonContinue"));
                                BtnContinue.gameObject.SetActive(true);
                                hideDescribe = true;
                                guideRoot.Find("ImageArrow2-1").gameObject.SetActive(false);
                            };
                        };
                    });
                    break;
                // UI tour steps 01 to 05 share one pattern: highlight Continue, show an arrow, and
                // register a ContinueCallback that hides it. Steps 01 and 04 slide the panel in.
                // Steps 02, 03 and 05 only replace the text, which works because the step before
                // each left hideDescribe false.
                case Step._04_UIBrief_01:
                    AnimShowDiscribe(POS_DOWN, str4_1, MaskMod.Alpha0, () =>
                    {
                        guideMask.SetGuideMask(discribeRoot.Find("ButtonContinue"));
                        BtnContinue.gameObject.SetActive(true);
                        hideDescribe = false;
                        guideRoot.Find("ImageArrow3-0").gameObject.SetActive(true);
                        ContinueCallback = () =>
                         {
                             guideRoot.Find("ImageArrow3-0").gameObject.SetActive(false);
                         };
                    });
                    break;
                case Step._04_UIBrief_02:
                    UpdataDiscrib(str4_2);
                    guideMask.SetGuideMask(discribeRoot.Find("ButtonContinue"));
                    BtnContinue.gameObject.SetActive(true);
                    hideDescribe = false;
                    guideRoot.Find("ImageArrow3-1").gameObject.SetActive(true);
                    ContinueCallback = () =>
                    {
                        guideRoot.Find("ImageArrow3-1").gameObject.SetActive(false);
                    };
                    break;
                case Step._04_UIBrief_03:
                    UpdataDiscrib(str4_3);
                    guideMask.SetGuideMask(discribeRoot.Find("ButtonContinue"));
                    BtnContinue.gameObject.SetActive(true);
                    hideDescribe = true;
                    // The three arrows are shown here and hidden together by this step's
                    // ContinueCallback.
                    guideRoot.Find("ImageArrow3-2-0").gameObject.SetActive(true);
                    guideRoot.Find("ImageArrow3-2-1").gameObject.SetActive(true);
                    guideRoot.Find("ImageArrow3-2-2").gameObject.SetActive(true);
                    ContinueCallback = () =>
                    {
                        guideRoot.Find("ImageArrow3-2-0").gameObject.SetActive(false);
                        guideRoot.Find("ImageArrow3-2-1").gameObject.SetActive(false);
                        guideRoot.Find("ImageArrow3-2-2").gameObject.SetActive(false);
                    };
                    break;
                case Step._04_UIBrief_04:
                    AnimShowDiscribe(POS_MIDD, str4_4, MaskMod.Alpha0, () =>
                    {
                        guideMask.SetGuideMask(discribeRoot.Find("ButtonContinue"));
                        BtnContinue.gameObject.SetActive(true);
                        hideDescribe = false;
                        guideRoot.Find("ImageArrow3-3").gameObject.SetActive(true);
                        ContinueCallback = () =>
                        {
                            guideRoot.Find("ImageArrow3-3").gameObject.SetActive(false);
                        };
                    });
                    break;
                case Step._04_UIBrief_05:
                    UpdataDiscrib(str4_5);
                    guideMask.SetGuideMask(discribeRoot.Find("ButtonContinue"));
                    BtnContinue.gameObject.SetActive(true);
                    hideDescribe = true;
                    guideRoot.Find("ImageArrow3-4").gameObject.SetActive(true);
                    ContinueCallback = () =>
                    {
                        guideRoot.Find("ImageArrow3-4").gameObject.SetActive(false);
                    };
                    break;
                // The lesson menu clears the mask target, hides Continue and moves Quit to a fixed
                // spot. No callback that advances the queue is set here; OnClick_Switch or Quit
                // leads onward.
                case Step._05_Switch:
                    guideMask.ResetGuideMask();
                    AnimShowDiscribe(POS_MIDD, str5, MaskMod.Alpha0, () =>
                        {
                            BtnContinue.gameObject.SetActive(false);
                            hideDescribe = true;
                            BtnQuit.gameObject.SetActive(true);
                            BtnQuit.transform.localPosition = new Vector3(289, -565, 0);
                            switchRoot.gameObject.SetActive(true);

                            // True only after every lesson has been started at least once, since
                            // each flag is set at its lesson's first sub-step.
                            if (actStep_1 && actStep_2 && actStep_3 && actStep_4 && actStep_5 && actStep_6)
                            {
                                Transform imgFrame = BtnQuit.transform.Find("ImageFrame");
                                imgFrame.gameObject.SetActive(true);
                                Saboteur_GameRootControl.Instance().PlayAnim(imgFrame);
                            }
                        });
                    break;
                // Runs before every lesson. It resets the hand to InitHandCard's six cards and
                // replays step06JsonStr. That message's availabledict, keyed by 6, includes an
                // entry starting with 37, the maze child _10_02 later highlights.
                case Step._06_ActiveHandCard:
                    guideMask.ResetGuideMask();
                    InitHandCard();
                    recvSabotuer.RecvMessageInGame(step06JsonStr, JsonMapper.ToObject<MessageBaseBean>(step06JsonStr));
                    break;
                // Place lesson, first sub-step. The maze is reset and the text slides in. The mask
                // target on hand child 0 and the callback are set at once, while the arrow waits
                // for the slide to finish.
                case Step._10_01_PutCard:
                    actStep_1 = true;
                    InitMaze(step);
                    AnimShowDiscribe(POS_MIDD, str10_1, MaskMod.None, () =>
                            {
                                // On iPhone X the arrow is lowered by 50 units before it shows.
                                // The action callback raises it by the same amount, so the next
                                // run starts from the original position.
                                if (CommonFunc.IsiPhoneX())
                                {
                                    guideRoot.Find("ImageArrow10-1").localPosition += Vector3.down * 50;
                                }
                                guideRoot.Find("ImageArrow10-1").gameObject.SetActive(true);
                            });
                    guideMask.SetGuideMask(Saboteur_GameRootControl.Instance().handCardRoot.GetChild(0));
                    actionFinishCallback = (data) =>
                    {
                        guideRoot.Find("ImageArrow10-1").gameObject.SetActive(false);
                        if (CommonFunc.IsiPhoneX())
                        {
                            guideRoot.Find("ImageArrow10-1").localPosition -= Vector3.down * 50;
                        }
                        StepEndCallback();
                    };
                    break;
                case Step._10_02_PutCard:
                    UpdataDiscrib(str10_2);
                    guideRoot.Find("ImageArrow10-2").gameObject.SetActive(true);
                    // Highlights the ImageAvaliable child of maze cell 37.
                    guideMask.SetGuideMask(Saboteur_GameRootControl.Instance().mazeRoot.GetChild(37).Find("ImageAvaliable"));

                    actionFinishCallback = (data) =>
                    {
                        guideRoot.Find("ImageArrow10-2").gameObject.SetActive(false);
                        StepEndCallback();
                    };
                    break;
                case Step._10_03_PutCard:
                    UpdataDiscrib(str10_3);
                    guideRoot.Find("ImageArrow10-3").gameObject.SetActive(true);
                    guideMask.SetGuideMask(Saboteur_GameRootControl.Instance().mazeConfirm.Find("Root/ButtonRotate"));
                    actionFinishCallback = (data) =>
                    {
                        guideRoot.Find("ImageArrow10-3").gameObject.SetActive(false);
                        StepEndCallback();
                    };
                    break;
                case Step._10_04_PutCard:
                    UpdataDiscrib(str10_4);
                    guideRoot.Find("ImageArrow10-4").gameObject.SetActive(true);
                    guideMask.SetGuideMask(Saboteur_GameRootControl.Instance().mazeConfirm.Find("Root/ButtonConfirm"));

                    // On confirm, turns the caller's data into a turn result. It sets userid -1
                    // and round 1, lowers the deck counter by one, and gives a hand with the
                    // played card removed and card 6 drawn at the end. The result is wrapped with
                    // code 1903 and fromserver true, EndTurn runs, and the text goes through the
                    // same receive path as a server message. This handler never calls
                    // StepEndCallback itself.
                    actionFinishCallback = (data) =>
                    {
                        guideRoot.Find("ImageArrow10-4").gameObject.SetActive(false);

                        //更新服务器数据
                        data["userid"] = -1;
                        data["round"] = 1;
                        // The compound assignment decrements the shared counter and stores the new
                        // value, so a counter of 55 becomes 54 both in game data and in the
                        // message.
                        data["cardstackcount"] = Saboteur_GameData.Instance().cardStackCount -= 1;
                        // Copied, so the removal and draw leave the game data's own list
                        // unchanged. From InitHandCard's [6,21,22,25,28,31], removing index 0 and
                        // adding 6 gives [21,22,25,28,31,6]. cardid 6 is the card that sat at
                        // index 0.
                        List<int> cardList = new List<int>(Saboteur_GameData.Instance().myHandCardList);
                        cardList.RemoveAt(0);
                        cardList.Add(6);
                        data["handcardlist"] = LitJson.JsonMapper.ToJson(cardList);
                        data["getcardid"] = 6;
                        data["cardid"] = 6;

                        JsonData json = new JsonData();
                        json["code"] = 1903;
                        json["fromserver"] = true;
                        // The body is stored as a JSON string, not a nested object, which matches
                        // the escaped layout of step02JsonStr and step06JsonStr.
                        json["body"] = LitJson.JsonMapper.ToJson(data);
                        string gameTestStr = LitJson.JsonMapper.ToJson(json);


                        // Every lesson keeps this order: EndTurn first, then the message is
                        // received.
                        Saboteur_GameRootControl.Instance().EndTurn();
                        recvSabotuer.RecvMessageInGame(gameTestStr, JsonMapper.ToObject<MessageBaseBean>(gameTestStr));
                    };
                    break;
                case Step._10_05_PutCard:
                    // Lesson end offers only Continue. hideDescribe true slides the panel out
                    // before the next queued step, which OnClick_Switch made _05_Switch.
                    UpdataDiscrib(str10_5);
                    guideMask.SetGuideMask(discribeRoot.Find("ButtonContinue"));
                    BtnContinue.gameObject.SetActive(true);
                    hideDescribe = true;
                    break;
                // Peek lesson, built like the place lesson but masking hand child 1 and using the
                // top panel position.
                case Step._11_01_Peek:
                    actStep_2 = true;
                    InitMaze(step);
                    AnimShowDiscribe(POS_UP, str11_1, MaskMod.None, () =>
                    {
                        if (CommonFunc.IsiPhoneX())
                        {
                            guideRoot.Find("ImageArrow11-1").localPosition += Vector3.down * 50;
                        }
                        guideRoot.Find("ImageArrow11-1").gameObject.SetActive(true);
                    });
                    guideMask.SetGuideMask(Saboteur_GameRootControl.Instance().handCardRoot.GetChild(1));

                    actionFinishCallback = (data) =>
                    {
                        guideRoot.Find("ImageArrow11-1").gameObject.SetActive(false);
                        if (CommonFunc.IsiPhoneX())
                        {
                            guideRoot.Find("ImageArrow11-1").localPosition -= Vector3.down * 50;
                        }
                        StepEndCallback();
                    };
                    break;
                case Step._11_02_peek:
                    UpdataDiscrib(str11_2);
                    guideRoot.Find("ImageArrow11-2").gameObject.SetActive(true);
                    // Targets maze child 2, one of the three keys InitMaze maps to 0.
                    guideMask.SetGuideMask(Saboteur_GameRootControl.Instance().mazeRoot.GetChild(2).Find("ImageAvaliable"));
                    actionFinishCallback = (data) =>
                    {
                        guideRoot.Find("ImageArrow11-2").gameObject.SetActive(false);
                        StepEndCallback();
                    };
                    break;
                case Step._11_03_Peek:
                    UpdataDiscrib(str11_3);
                    guideRoot.Find("ImageArrow11-3").gameObject.SetActive(true);
                    guideMask.SetGuideMask(Saboteur_GameRootControl.Instance().mazeConfirm.Find("Root/ButtonConfirm"));

                    actionFinishCallback = (data) =>
                    {
                        guideRoot.Find("ImageArrow11-3").gameObject.SetActive(false);

                        //更新服务器数据
                        data["userid"] = -1;
                        data["round"] = 1;
                        data["cardstackcount"] = Saboteur_GameData.Instance().cardStackCount -= 1;
                        List<int> cardList = new List<int>(Saboteur_GameData.Instance().myHandCardList);
                        // Index 1 is removed, matching hand child 1 and cardid 21:
                        // [6,21,22,25,28,31] becomes [6,22,25,28,31,6]. Of all the built messages,
                        // only this one sends peekcardid 4.
                        cardList.RemoveAt(1);
                        cardList.Add(6);
                        data["handcardlist"] = LitJson.JsonMapper.ToJson(cardList);
                        data["getcardid"] = 6;
                        data["cardid"] = 21;
                        data["peekcardid"] = 4;

                        JsonData json = new JsonData();
                        json["code"] = 1903;
                        json["fromserver"] = true;
                        json["body"] = LitJson.JsonMapper.ToJson(data);
                        string gameTestStr = LitJson.JsonMapper.ToJson(json);


                        Saboteur_GameRootControl.Instance().EndTurn();
                        recvSabotuer.RecvMessageInGame(gameTestStr, JsonMapper.ToObject<MessageBaseBean>(gameTestStr));
                    };
                    break;
                case Step._11_04_Peek:
                    UpdataDiscrib(str11_4);
                    guideMask.SetGuideMask(discribeRoot.Find("ButtonContinue"));
                    BtnContinue.gameObject.SetActive(true);
                    hideDescribe = true;
                    break;
                // Destroy lesson. It masks hand child 5 and, unlike the others, gets a maze with
                // an entry at key 37.
                case Step._12_01_Destroy:
                    actStep_3 = true;
                    InitMaze(step);
                    AnimShowDiscribe(POS_MIDD, str12_1, MaskMod.None, () =>
                    {
                        if (CommonFunc.IsiPhoneX())
                        {
                            guideRoot.Find("ImageArrow12-1").localPosition += Vector3.down * 50;
                        }
                        guideRoot.Find("ImageArrow12-1").gameObject.SetActive(true);
                    });
                    guideMask.SetGuideMask(Saboteur_GameRootControl.Instance().handCardRoot.GetChild(5));

                    actionFinishCallback = (data) =>
                    {
                        guideRoot.Find("ImageArrow12-1").gameObject.SetActive(false);
                        if (CommonFunc.IsiPhoneX())
                        {
                            guideRoot.Find("ImageArrow12-1").localPosition -= Vector3.down * 50;
                        }
                        StepEndCallback();
                    };
                    break;
                case Step._12_02_Destroy:
                    UpdataDiscrib(str12_2);
                    guideRoot.Find("ImageArrow12-2").gameObject.SetActive(true);
                    // Cell 37 is the key InitMaze added for this lesson.
                    guideMask.SetGuideMask(Saboteur_GameRootControl.Instance().mazeRoot.GetChild(37).Find("ImageAvaliable"));

                    actionFinishCallback = (data) =>
                    {
                        guideRoot.Find("ImageArrow12-2").gameObject.SetActive(false);
                        StepEndCallback();
                    };
                    break;
                case Step._12_03_Destroy:
                    UpdataDiscrib(str12_3);
                    guideRoot.Find("ImageArrow12-3").gameObject.SetActive(true);
                    guideMask.SetGuideMask(Saboteur_GameRootControl.Instance().mazeConfirm.Find("Root/ButtonConfirm"));

                    actionFinishCallback = (data) =>
                    {
                        guideRoot.Find("ImageArrow12-3").gameObject.SetActive(false);

                        //更新服务器数据
                        data["userid"] = -1;
                        data["round"] = 1;
                        data["cardstackcount"] = Saboteur_GameData.Instance().cardStackCount -= 1;
                        List<int> cardList = new List<int>(Saboteur_GameData.Instance().myHandCardList);
                        // Index 5 is removed, matching hand child 5 and cardid 31:
                        // [6,21,22,25,28,31] becomes [6,21,22,25,28,6].
                        cardList.RemoveAt(5);
                        cardList.Add(6);
                        data["handcardlist"] = LitJson.JsonMapper.ToJson(cardList);
                        data["getcardid"] = 6;
                        data["cardid"] = 31;

                        JsonData json = new JsonData();
                        json["code"] = 1903;
                        json["fromserver"] = true;
                        json["body"] = LitJson.JsonMapper.ToJson(data);
                        string gameTestStr = LitJson.JsonMapper.ToJson(json);


                        Saboteur_GameRootControl.Instance().EndTurn();
                        recvSabotuer.RecvMessageInGame(gameTestStr, JsonMapper.ToObject<MessageBaseBean>(gameTestStr));
                    };
                    break;
                case Step._12_04_Destroy:
                    UpdataDiscrib(str12_4);
                    guideMask.SetGuideMask(discribeRoot.Find("ButtonContinue"));
                    BtnContinue.gameObject.SetActive(true);
                    hideDescribe = true;
                    break;
                // Broke lesson. It first clears player 1's broken tools, then shows the intro text
                // with Continue only. hideDescribe false keeps the panel up for _13_02.
                case Step._13_01_Broke:
                    actStep_4 = true;
                    InitMaze(step);
                    InitPlayerItem(step);
                    AnimShowDiscribe(POS_MIDD, str13_1, MaskMod.None, () =>
                    {
                        guideMask.SetGuideMask(discribeRoot.Find("ButtonContinue"));
                        BtnContinue.gameObject.SetActive(true);
                        hideDescribe = false;
                    });
                    break;
                case Step._13_02_Broke:
                    UpdataDiscrib(str13_2);
                    // Arrow offset and display happen at once, because this step only updates text
                    // and has no slide to wait for.
                    if (CommonFunc.IsiPhoneX())
                    {
                        guideRoot.Find("ImageArrow13-2").localPosition += Vector3.down * 50;
                    }
                    guideRoot.Find("ImageArrow13-2").gameObject.SetActive(true);
                    guideMask.SetGuideMask(Saboteur_GameRootControl.Instance().handCardRoot.GetChild(2));

                    actionFinishCallback = (data) =>
                    {
                        guideRoot.Find("ImageArrow13-2").gameObject.SetActive(false);
                        if (CommonFunc.IsiPhoneX())
                        {
                            guideRoot.Find("ImageArrow13-2").localPosition -= Vector3.down * 50;
                        }
                        StepEndCallback();
                    };
                    break;
                case Step._13_03_Broke:
                    UpdataDiscrib(str13_3);
                    guideRoot.Find("ImageArrow13-3").gameObject.SetActive(true);
                    // Targets the second player panel, the same index 1 whose tools InitPlayerItem
                    // cleared.
                    guideMask.SetGuideMask(Saboteur_GameRootControl.Instance().playerRoot.GetChild(1));

                    actionFinishCallback = (data) =>
                    {
                        guideRoot.Find("ImageArrow13-3").gameObject.SetActive(false);

                        //更新服务器数据
                        data["userid"] = -1;
                        data["round"] = 1;
                        data["cardstackcount"] = Saboteur_GameData.Instance().cardStackCount -= 1;
                        List<int> cardList = new List<int>(Saboteur_GameData.Instance().myHandCardList);
                        // Index 2 is removed, matching hand child 2 and cardid 22:
                        // [6,21,22,25,28,31] becomes [6,21,25,28,31,6].
                        cardList.RemoveAt(2);
                        cardList.Add(6);
                        data["handcardlist"] = LitJson.JsonMapper.ToJson(cardList);
                        data["getcardid"] = 6;
                        data["cardid"] = 22;

                        JsonData json = new JsonData();
                        json["code"] = 1903;
                        json["fromserver"] = true;
                        json["body"] = LitJson.JsonMapper.ToJson(data);
                        string gameTestStr = LitJson.JsonMapper.ToJson(json);


                        Saboteur_GameRootControl.Instance().EndTurn();
                        recvSabotuer.RecvMessageInGame(gameTestStr, JsonMapper.ToObject<MessageBaseBean>(gameTestStr));
                    };
                    break;
                case Step._13_04_Broke:
                    UpdataDiscrib(str13_4);
                    guideMask.SetGuideMask(discribeRoot.Find("ButtonContinue"));
                    BtnContinue.gameObject.SetActive(true);
                    hideDescribe = true;
                    break;
                // Repair lesson. InitPlayerItem gives player 1 a broken-tool list holding 2 before
                // the Alpha0 intro text appears.
                case Step._14_01_Repair:
                    actStep_5 = true;
                    InitMaze(step);
                    InitPlayerItem(step);
                    AnimShowDiscribe(POS_MIDD, str14_1, MaskMod.Alpha0, () =>
                    {
                        guideMask.SetGuideMask(discribeRoot.Find("ButtonContinue"));
                        BtnContinue.gameObject.SetActive(true);
                        hideDescribe = false;
                    });
                    break;
                // Shows two arrows at once and only Continue. This step does not move the mask
                // target, so the one set in _14_01 stays.
                case Step._14_02_Repair:
                    UpdataDiscrib(str14_2);
                    if (CommonFunc.IsiPhoneX())
                    {
                        guideRoot.Find("ImageArrow14-2").localPosition += Vector3.down * 50;
                        guideRoot.Find("ImageArrow14-3").localPosition += Vector3.down * 50;
                    }
                    guideRoot.Find("ImageArrow14-2").gameObject.SetActive(true);
                    guideRoot.Find("ImageArrow14-3").gameObject.SetActive(true);
                    BtnContinue.gameObject.SetActive(true);
                    hideDescribe = false;
                    break;
                // Hides arrow 14-2 and the Alpha0 overlay directly, then masks hand child 4. Arrow
                // 14-3 stays until the card is picked. Each arrow's iPhone X offset is undone at
                // the moment that arrow is hidden.
                case Step._14_03_Repair:
                    UpdataDiscrib(str14_3);
                    guideRoot.Find("ImageArrow14-2").gameObject.SetActive(false);
                    if (CommonFunc.IsiPhoneX())
                    {
                        guideRoot.Find("ImageArrow14-2").localPosition -= Vector3.down * 50;
                    }
                    BtnContinue.gameObject.SetActive(false);
                    maskAlpha0.gameObject.SetActive(false);
                    guideMask.SetGuideMask(Saboteur_GameRootControl.Instance().handCardRoot.GetChild(4));

                    actionFinishCallback = (data) =>
                    {
                        guideRoot.Find("ImageArrow14-3").gameObject.SetActive(false);
                        if (CommonFunc.IsiPhoneX())
                        {
                            guideRoot.Find("ImageArrow14-3").localPosition -= Vector3.down * 50;
                        }
                        StepEndCallback();
                    };
                    break;
                case Step._14_04_Repair:
                    UpdataDiscrib(str14_4);
                    guideRoot.Find("ImageArrow14-4").gameObject.SetActive(true);
                    guideMask.SetGuideMask(Saboteur_GameRootControl.Instance().playerRoot.GetChild(1));
                    actionFinishCallback = (data) =>
                    {
                        guideRoot.Find("ImageArrow14-4").gameObject.SetActive(false);
                        StepEndCallback();
                    };
                    break;
                case Step._14_05_Repair:
                    UpdataDiscrib(str14_5);
                    guideRoot.Find("ImageArrow14-5").gameObject.SetActive(true);
                    // Highlights the car button inside repairConfirm; _14_06 then highlights its
                    // confirm button.
                    guideMask.SetGuideMask(Saboteur_GameRootControl.Instance().repairConfirm.Find("btns/ButtonCar"));
                    actionFinishCallback = (data) =>
                    {
                        guideRoot.Find("ImageArrow14-5").gameObject.SetActive(false);
                        StepEndCallback();
                    };
                    break;
                case Step._14_06_Repair:
                    UpdataDiscrib(str14_6);
                    guideRoot.Find("ImageArrow14-6").gameObject.SetActive(true);
                    guideMask.SetGuideMask(Saboteur_GameRootControl.Instance().repairConfirm.Find("ButtonConfirm"));

                    actionFinishCallback = (data) =>
                    {
                        guideRoot.Find("ImageArrow14-6").gameObject.SetActive(false);

                        //更新服务器数据
                        data["userid"] = -1;
                        data["round"] = 1;
                        data["cardstackcount"] = Saboteur_GameData.Instance().cardStackCount -= 1;
                        List<int> cardList = new List<int>(Saboteur_GameData.Instance().myHandCardList);
                        // Index 4 is removed, matching hand child 4 and cardid 28:
                        // [6,21,22,25,28,31] becomes [6,21,22,25,31,6].
                        cardList.RemoveAt(4);
                        cardList.Add(6);
                        data["handcardlist"] = LitJson.JsonMapper.ToJson(cardList);
                        data["getcardid"] = 6;
                        data["cardid"] = 28;

                        JsonData json = new JsonData();
                        json["code"] = 1903;
                        json["fromserver"] = true;
                        json["body"] = LitJson.JsonMapper.ToJson(data);
                        string gameTestStr = LitJson.JsonMapper.ToJson(json);


                        Saboteur_GameRootControl.Instance().EndTurn();
                        recvSabotuer.RecvMessageInGame(gameTestStr, JsonMapper.ToObject<MessageBaseBean>(gameTestStr));
                    };
                    break;
                case Step._14_07_Repair:
                    UpdataDiscrib(str14_7);
                    guideMask.SetGuideMask(discribeRoot.Find("ButtonContinue"));
                    BtnContinue.gameObject.SetActive(true);
                    hideDescribe = true;
                    break;
                // Discard lesson. Unlike the other first sub-steps, the mask target and callback
                // are set inside the slide callback, so they take effect only after the panel
                // arrives.
                case Step._15_01_Remove:
                    actStep_6 = true;
                    InitMaze(step);
                    AnimShowDiscribe(POS_MIDD, str15_1, MaskMod.None, () =>
                    {
                        if (CommonFunc.IsiPhoneX())
                        {
                            guideRoot.Find("ImageArrow15-1").localPosition += Vector3.down * 50;
                        }
                        guideRoot.Find("ImageArrow15-1").gameObject.SetActive(true);
                        guideMask.SetGuideMask(Saboteur_GameRootControl.Instance().handCardRoot.GetChild(0));

                        actionFinishCallback = (data) =>
                        {
                            guideRoot.Find("ImageArrow15-1").gameObject.SetActive(false);
                            if (CommonFunc.IsiPhoneX())
                            {
                                guideRoot.Find("ImageArrow15-1").localPosition -= Vector3.down * 50;
                            }
                            StepEndCallback();
                        };
                    });
                    break;
                case Step._15_02_Remove:
                    UpdataDiscrib(str15_2);
                    guideRoot.Find("ImageArrow15-2").gameObject.SetActive(true);
                    // Targets ButtonRemove in the bottom bar.
                    guideMask.SetGuideMask(Saboteur_GameRootControl.Instance().bottom.Find("ButtonRemove"));

                    actionFinishCallback = (data) =>
                    {
                        guideRoot.Find("ImageArrow15-2").gameObject.SetActive(false);

                        //更新服务器数据
                        data["userid"] = -1;
                        data["round"] = 1;
                        data["cardstackcount"] = Saboteur_GameData.Instance().cardStackCount -= 1;
                        List<int> cardList = new List<int>(Saboteur_GameData.Instance().myHandCardList);
                        // Index 0 is removed as in the place lesson, and cardid 5 is sent.
                        cardList.RemoveAt(0);
                        cardList.Add(6);
                        data["handcardlist"] = LitJson.JsonMapper.ToJson(cardList);
                        data["getcardid"] = 6;
                        data["cardid"] = 5;

                        JsonData json = new JsonData();
                        json["code"] = 1903;
                        json["fromserver"] = true;
                        json["body"] = LitJson.JsonMapper.ToJson(data);
                        string gameTestStr = LitJson.JsonMapper.ToJson(json);


                        Saboteur_GameRootControl.Instance().EndTurn();
                        recvSabotuer.RecvMessageInGame(gameTestStr, JsonMapper.ToObject<MessageBaseBean>(gameTestStr));
                    };
                    break;
                case Step._15_03_Remove:
                    UpdataDiscrib(str15_3);
                    guideMask.SetGuideMask(discribeRoot.Find("ButtonContinue"));
                    BtnContinue.gameObject.SetActive(true);
                    hideDescribe = true;
                    break;
            }
        }

        /// <summary>
        /// Hides and stops the Quit frame animation, switches the run mode to online and requests
        /// leaving the room. It then loads Login when a guide cache entry exists, otherwise Hall.
        /// </summary>
        private void OnClick_Quit()
        {
            BtnQuit.transform.Find("ImageFrame").gameObject.SetActive(false);
            Saboteur_GameRootControl.Instance().StopAnim();
            Art_Game.SetRunMode(RunMode.Online);
            NetManager.Instance().RequestLeaveRoom();
            if (CommonFunc.GetGuideCache()!=null)
            {
                UnityEngine.SceneManagement.SceneManager.LoadScene("Login");
            }
            else
            {
                UnityEngine.SceneManagement.SceneManager.LoadScene("Hall");
            }
           
        }

        private void OnClick_Continue()
        {
            // Both buttons are hidden first, so they cannot be pressed again while the panel
            // slides out.
            BtnContinue.gameObject.SetActive(false);
            BtnQuit.gameObject.SetActive(false);
            // Runs once and is cleared, so the arrows it hides belong to the step that set it.
            if (ContinueCallback != null)
            {
                ContinueCallback?.Invoke();
                ContinueCallback = null;
            }
            // Either path resumes the tweens when PauseAnim set animPause, and otherwise runs
            // StepEndCallback. With hideDescribe set, that choice waits until the panel has slid
            // out.
            if (hideDescribe)
            {
                AnimHideDiscribe(() =>
                {
                    if (animPause)
                    {
                        UnpauseAnim();
                    }
                    else
                    {
                        StepEndCallback();
                    }
                });
            }
            else
            {
                if (animPause)
                {
                    UnpauseAnim();
                }
                else
                {
                    StepEndCallback();
                }
            }
        }

        /// <summary>
        /// Called with the pressed lesson button's index. Every lesson is preceded by
        /// _06_ActiveHandCard and followed by _05_Switch. Indices 0 to 5 queue the _10 through _15
        /// runs; any other index queues only those two steps.
        /// </summary>
        public void OnClick_Switch(int index)
        {
            guideSteps.Enqueue(Step._06_ActiveHandCard);
            switch (index)
            {
                case 0:
                    guideSteps.Enqueue(Step._10_01_PutCard);
                    guideSteps.Enqueue(Step._10_02_PutCard);
                    guideSteps.Enqueue(Step._10_03_PutCard);
                    guideSteps.Enqueue(Step._10_04_PutCard);
                    guideSteps.Enqueue(Step._10_05_PutCard);
                    break;
                case 1:
                    guideSteps.Enqueue(Step._11_01_Peek);
                    guideSteps.Enqueue(Step._11_02_peek);
                    guideSteps.Enqueue(Step._11_03_Peek);
                    guideSteps.Enqueue(Step._11_04_Peek);
                    break;
                case 2:
                    guideSteps.Enqueue(Step._12_01_Destroy);
                    guideSteps.Enqueue(Step._12_02_Destroy);
                    guideSteps.Enqueue(Step._12_03_Destroy);
                    guideSteps.Enqueue(Step._12_04_Destroy);
                    break;
                case 3:
                    guideSteps.Enqueue(Step._13_01_Broke);
                    guideSteps.Enqueue(Step._13_02_Broke);
                    guideSteps.Enqueue(Step._13_03_Broke);
                    guideSteps.Enqueue(Step._13_04_Broke);
                    break;
                case 4:
                    guideSteps.Enqueue(Step._14_01_Repair);
                    guideSteps.Enqueue(Step._14_02_Repair);
                    guideSteps.Enqueue(Step._14_03_Repair);
                    guideSteps.Enqueue(Step._14_04_Repair);
                    guideSteps.Enqueue(Step._14_05_Repair);
                    guideSteps.Enqueue(Step._14_06_Repair);
                    guideSteps.Enqueue(Step._14_07_Repair);
                    break;
                case 5:
                    guideSteps.Enqueue(Step._15_01_Remove);
                    guideSteps.Enqueue(Step._15_02_Remove);
                    guideSteps.Enqueue(Step._15_03_Remove);
                    break;
            }
            guideSteps.Enqueue(Step._05_Switch);
            switchRoot.gameObject.SetActive(false);
            // Marks the chosen lesson button with the second sprite; the index must name an
            // existing child of switchRoot.
            switchRoot.GetChild(index).GetComponent<Image>().sprite = enterBtnBgs[1];
            BtnQuit.gameObject.SetActive(false);
            // The queue advances only after the panel has slid out.
            AnimHideDiscribe(StepEndCallback);
        }

        /// <summary>
        /// Installs the fixed hand that every lesson's indices are written against. One list object
        /// goes to both the game data and the player with userid -1, so a change through one is
        /// seen through the other. Find returns null when no such player exists, and the assignment
        /// then throws.
        /// </summary>
        private void InitHandCard()
        {
            List<int> cardList = new List<int>() { 6,21,22,25,28,31};
            Saboteur_GameData.Instance().myHandCardList = cardList;
            Saboteur_GameData.Instance().PlayerDataList.Find(p => p.userid == -1).handCardList = cardList;
           
            Saboteur_GameRootControl.Instance().UpdateHandCard();
        }

        private void InitMaze(Step step)
        {
            // Base map shared by all lessons: keys 0, 2 and 4 with value 0, and key 42 with value
            // 1. It is the same as the mapinfo in step02JsonStr.
            Dictionary<string, int> mapInfo = new Dictionary<string, int>()
            {
                {"0",0},
                {"2",0},
                {"4",0},
                {"42",1}
            };
            // Only the destroy lesson differs. The listed cases fall through to default and keep
            // the base map.
            switch (step)
            {
                case Step._12_01_Destroy:
                    mapInfo.Add("37", 5);
                    break;
                case Step._10_01_PutCard:
                case Step._11_01_Peek:
                case Step._13_01_Broke:
                default:
                    break;
            }
            // The new dictionary replaces the stored map before the maze is redrawn.
            Saboteur_GameData.Instance().mapInfo = mapInfo;
            Saboteur_GameRootControl.Instance().UpdateMaze();
        }

        /// <summary>
        /// Sets the tools of PlayerDataList[1], which needs at least two players, then refreshes
        /// that player's tag. Broke starts from an empty list, and repair from a new list holding
        /// 2. Other steps change nothing.
        /// </summary>
        private void InitPlayerItem(Step step)
        {
            switch (step)
            {
                case Step._13_01_Broke:
                    Saboteur_GameData.Instance().PlayerDataList[1].brokenToolList.Clear();
                    Saboteur_GameRootControl.Instance().UpdateBrokenTag(1);
                    break;
                case Step._14_01_Repair:
                    List<int> list = new List<int>() { 2 };
                    Saboteur_GameData.Instance().PlayerDataList[1].brokenToolList = list;
                    Saboteur_GameRootControl.Instance().UpdateBrokenTag(1);
                    break;
            }
        }

        /// <summary>
        /// Canned message replayed in _02_ChooseRole, with JSON nested as strings. The outer object
        /// has code, body and fromserver; body is a string, and fields such as playerdatalist and
        /// mapinfo are strings again inside it. The first player's handCardList equals
        /// InitHandCard's list, cardstackcount is 55, and mapinfo equals InitMaze's base map.
        /// </summary>
        [SpaceAttribute]
        readonly string step02JsonStr = "{\"code\": 1900,\"body\": \"{\\\"biground\\\":1,\\\"playerscoreslist\\\":\\\"[{\\\\\\\"playerId\\\\\\\":145,\\\\\\\"score\\\\\\\":0,\\\\\\\"score1\\\\\\\":0,\\\\\\\"score2\\\\\\\":0,\\\\\\\"score3\\\\\\\":0},{\\\\\\\"playerId\\\\\\\":215,\\\\\\\"score\\\\\\\":0,\\\\\\\"score1\\\\\\\":0,\\\\\\\"score2\\\\\\\":0,\\\\\\\"score3\\\\\\\":0}]\\\",\\\"playerdatalist\\\":\\\"[{\\\\\\\"role\\\\\\\":0,\\\\\\\"brokenToolList\\\\\\\":[],\\\\\\\"handCardList\\\\\\\":[6,21,22,25,28,31],\\\\\\\"peekList\\\\\\\":[],\\\\\\\"nickName\\\\\\\":\\\\\\\"新手玩家1\\\\\\\",\\\\\\\"userid\\\\\\\":145,\\\\\\\"iconUrl\\\\\\\":\\\\\\\"assets.example/wao/icon/base.png\\\\\\\",\\\\\\\"skinUrlList\\\\\\\":[\\\\\\\"http://assets.example/wao/skin/base.png\\\\\\\"],\\\\\\\"seatNum\\\\\\\":0,\\\\\\\"level\\\\\\\":0,\\\\\\\"readyStatus\\\\\\\":true,\\\\\\\"offLine\\\\\\\":false,\\\\\\\"title\\\\\\\":\\\\\\\"桌上游人\\\\\\\",\\\\\\\"voiceMemberID\\\\\\\":-1,\\\\\\\"speakStatus\\\\\\\":false,\\\\\\\"isvip\\\\\\\":false,\\\\\\\"userGameData\\\\\\\":null},{\\\\\\\"role\\\\\\\":1,\\\\\\\"brokenToolList\\\\\\\":[],\\\\\\\"handCardList\\\\\\\":[10,11,9,21,11,5],\\\\\\\"peekList\\\\\\\":[],\\\\\\\"nickName\\\\\\\":\\\\\\\"新手玩家2\\\\\\\",\\\\\\\"userid\\\\\\\":215,\\\\\\\"iconUrl\\\\\\\":\\\\\\\"http://assets.example/wao/icon/base.png\\\\\\\",\\\\\\\"skinUrlList\\\\\\\":[\\\\\\\"http://assets.example/wao/skin/base.png\\\\\\\"],\\\\\\\"seatNum\\\\\\\":1,\\\\\\\"level\\\\\\\":0,\\\\\\\"readyStatus\\\\\\\":true,\\\\\\\"offLine\\\\\\\":false,\\\\\\\"title\\\\\\\":\\\\\\\"桌上游人\\\\\\\",\\\\\\\"voiceMemberID\\\\\\\":-1,\\\\\\\"speakStatus\\\\\\\":false,\\\\\\\"isvip\\\\\\\":false,\\\\\\\"userGameData\\\\\\\":null}]\\\",\\\"treasureshownlist\\\":\\\"[0,0,0]\\\",\\\"cardstackcount\\\":55,\\\"mapinfo\\\":\\\"{\\\\\\\"0\\\\\\\":0,\\\\\\\"2\\\\\\\":0,\\\\\\\"4\\\\\\\":0,\\\\\\\"42\\\\\\\":1}\\\"}\",\"fromserver\": true}";
        /// <summary>
        /// Canned message replayed in _06_ActiveHandCard, with the same string-in-string nesting.
        /// Its availabledict is keyed by 6 and lists three entries.
        /// </summary>
        readonly string step06JsonStr = "{\"code\": 1901,\"body\": \"{\\\"userid\\\":215,\\\"round\\\":1,\\\"playerindex\\\":0,\\\"availabledict\\\":\\\"{\\\\\\\"6\\\\\\\":[[41,0,1],[43,1,0],[37,1,1]]}\\\"}\",\"fromserver\": true}";

    }
}
