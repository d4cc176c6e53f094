/*
 * Lays out, animates and highlights the cards under a hand panel. getPosition turns a card count
 * into sorted x offsets, shifts them to the rect centre and passes them through the root
 * Dominion_Animation's screen-fitting helpers. insertPosition reuses it to push existing children
 * aside for new card codes and returns a map of encoded keys to target positions. Detail zoom,
 * drag-release handling by HandCardStatus and post-buy colour changes act on the same children.
 * Awake must run first, because the anim and temp references set there are read later. Children
 * named "front" are left out of card counts.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using System;
using UnityEngine.EventSystems;

public class Dominion_HandCardController:MonoBehaviour{
    public static Vector2 CELL_SIZE = new Vector2(148,224);
    public static Vector2 PANEL_SIZE = new Vector2(780,224);
    /// <summary>
    /// Computed once from the initial CELL_SIZE, because static initializers run in textual order,
    /// so later changes to CELL_SIZE do not update it.
    /// </summary>
    public static readonly float DIRECTION_ANGLE = Vector2.Angle(CELL_SIZE, Vector2.up);
    public static float SPACEING = 10f;
    [SerializeField]
    private Vector2 m_CellSize= new Vector2(100f,100f);// 单元大小
    [SerializeField]
    private float m_Spacing = -1000;//行和列，如果大于0的话则在手牌不足以显示一行时
    //有效，在牌推入游戏区时，手牌也会显示牌的间距，在牌回到手牌时也会有一个
    //补牌间距
    public Vector2 cellSize{
        get{
            return m_CellSize;
        }
        set{
            SetProperty(ref m_CellSize, value);
        }
    }
    public float spacing{
        get{
            return m_Spacing;
        }
        set{
            SetProperty(ref m_Spacing, value);
        }
    }
    //是否可选中
    public HandCardStatus generalHandCardStatus;
    private HandCardStatus mHandCardStatus;
    [SerializeField]
    private List<Vector3> mPositions;
    /// <summary>
    /// Stores newValue only when it differs from currentValue, and it has no other side effect, so
    /// the cellSize and spacing setters act as plain assignments.
    /// </summary>
    private void SetProperty<T>(ref T currentValue, T newValue){
        if ((currentValue == null && newValue == null)||(currentValue != null && currentValue.Equals(newValue))){
            return;
        }
        currentValue = newValue;
    }
    public List<Vector3> Positions{
        get{
            return mPositions;
        }
        set{
            mPositions = value;
        }
    }
    public HandCardStatus HandCardStatus{
        get{
            return mHandCardStatus;
        }
        set{
            // The status is reapplied even when unchanged if the current status is DaPai or
            // WangZuo, so cards get their selectability refreshed on every set in those states.
            if (mHandCardStatus != value || mHandCardStatus==HandCardStatus.DaPai || mHandCardStatus == HandCardStatus.WangZuo ){
                mHandCardStatus = value;
                Dominion_Card[] cardArray = transform.GetComponentsInChildren<Dominion_Card>();
                foreach (Dominion_Card card in cardArray) {
                    // Every child card is updated except the one whose parent is the current drag
                    // object while it is dragged out of the hand.
                    if (!(Dominion_FingerController.DragCard != null && (card.GetComponent<Dominion_Card>().parent.gameObject==Dominion_FingerController.DragCard)
                        &&Dominion_FingerController.bDragOut)){
                        card.SetHandCardBCanBeSelected(mHandCardStatus);
                    }
                }
            }
        }
    }
    Dominion_Animation anim;
    Dominion_TempController temp;
    /// <summary>
    /// Requires a Dominion_Animation on the root, whose transTempRoot carries a
    /// Dominion_TempController; otherwise getPosition and GetCardToFinger fail on null.
    /// </summary>
    void Awake(){
        anim=transform.root.GetComponent<Dominion_Animation>();
        temp= anim.transTempRoot.GetComponent<Dominion_TempController>();
    }
    void Start(){
    }
    /// <summary>
    /// Orders positions by ascending x so the returned list runs left to right.
    /// </summary>
    int SortPositon(Vector3 a,Vector3 b){
        return a.x.CompareTo(b.x);
    }
    //根据卡牌的数量获得一个位置列表，该位置列表遵循
    //首先如果面板上能拍下所有牌卡牌就以面板中心为中心
    //从左到右均匀放下卡牌，对中心左右进行对称
    //如果面板上放不下所有卡牌，就从最中心的卡牌开始向
    //两边延伸的顺序添加卡牌的位置
    //-1000是初始值，防止修改spacing
    public List<Vector3> getPosition(int cardCount,Transform panel=null){
        // A count of zero or less returns null rather than an empty list.
        if (cardCount <= 0)
            return null;
        // m_Spacing still holding the -1000 sentinel is replaced by SPACEING before the total
        // length is measured.
        if (Mathf.Abs(m_Spacing+1000f)<float.Epsilon)
            m_Spacing = SPACEING;
        Vector2 panelSize = Vector2.zero;
        // The hand panel itself, or no panel, uses PANEL_SIZE (780 wide); any other panel uses a
        // fixed width of 638.
        if(panel==transform|| null == panel){
            panelSize = PANEL_SIZE;
        }else{
            panelSize = new Vector2(638f, 224);
        }

        //计算整个链条的总长度
        float totalLength = cardCount * CELL_SIZE.x + (cardCount-1)*m_Spacing;
        // Steps below always use SPACEING, even if a custom spacing was used to measure
        // totalLength.
        m_Spacing = Dominion_HandCardController.SPACEING;
        List<Vector3> tempPosition = new List<Vector3>();
        //如果总长度大于面板的长度
        if(totalLength>panelSize.x){
            //假设需要的卡牌数为1张时，则中间位置在{0,0,0};
            //卡牌数为3张时，则中间位置在{-（-1）*（151-51）/2,0,0}
            //假设数量为n，则中间的位置为{-（1-n）*(151-51)/2,0,0}
            float x = (panelSize.x - CELL_SIZE.x) / 2;
            for (int i = 0; i <= cardCount-1; i++){
                tempPosition.Add(Vector3.right * Mathf.Lerp(-x, x, i * 1f / (cardCount - 1)));
            }
        }else{
            //如果总长小于面板长度
            float startPosition_x = (totalLength - CELL_SIZE.x) / 2;
            //先把中间位置放下
            tempPosition.Add(Vector3.right * startPosition_x);
            //余下的卡牌都放在左边，如果是偶数在最右边不会放卡牌，
            for (int i = 0; i < cardCount - 1; i++){
                tempPosition.Add(Vector3.right*(startPosition_x-(i+1)*(CELL_SIZE.x+m_Spacing)));
            }
        }
        // Sorting is needed because the fitting branch adds positions from right to left.
        tempPosition.Sort(SortPositon);
        RectTransform panelTransform=this.transform.GetComponent<RectTransform>();
        for(int i=0;i<tempPosition.Count;i++){
            // Shifts offsets from the pivot to the rect centre; for example, a pivot x of 0 on a
            // 780-wide rect adds 390.
            tempPosition[i]+=new Vector3(panelTransform.rect.width*(0.5f-panelTransform.pivot.x),panelTransform.rect.height*(0.5f-panelTransform.pivot.y));
            tempPosition[i] += anim.getAspectPositionToFitterScreen(transform.position);
            tempPosition[i] = anim.getRealPositionToFitterScreen(tempPosition[i]);
        }
        // Restores the sentinel so the next call again starts from SPACEING.
        m_Spacing = -1000f;
        return tempPosition;
    }
    //替换默认参数
    public List<Vector3> getPosition() {
        // Counts only real card slots; the "front" child is subtracted.
        int childCount = transform.childCount;
        foreach (Transform child in transform) {
            if (child.name == "front")
                childCount--;
        }
        return getPosition(childCount);
    }
    //这是给动态添加卡牌使用的函数
    //因为DM是直接替换掉手牌中的内容，即从开始到结束只调用一次
    //GetCardPositions,所以动态添加卡牌十分困难，只能在调用该
    //函数的时候重新获取所有卡牌的间距，才能保证不出现卡牌突
    //然消失或替换掉的情况，另外对于购买的牌则直接补充，政变
    //的情况也一样
    //参数表示卡通牌的代码
    public Dictionary<int,Vector3> insertPosition(List<int> cardCodeArray) {
        int index = 0;
        Dictionary<int, Vector3> dic = new Dictionary<int, Vector3>();
        List<int> cardCodeTemp = new List<int>();
        // Builds the codes currently in hand in child order. A child without its own Dominion_Card
        // falls back to the code of the "front" child.
        if (this.transform.childCount != 0){
            foreach (Transform child in transform) {
                if (child.name != "front"){
                    if (child.GetComponentInChildren<Dominion_Card>())
                        cardCodeTemp.Add(child.GetComponentInChildren<Dominion_Card>().cardBean.cardcode);
                    else {
                        Transform cardNumTrans = transform.Find("front");
                        if (cardNumTrans)
                            cardCodeTemp.Add(cardNumTrans.GetComponent<Dominion_Card>().cardBean.cardcode);
                    }

                }
            }
        }
        // An untouched copy of the hand codes, used below to give each requested card its slot
        // within its own code group.
        List<int> tempCardCodeOriginal = new List<int>(cardCodeTemp);
        //获取新加入的卡牌的索引
        List<int> newCards = new List<int>();
        // Codes not yet in hand are prepended. A repeated new code in cardCodeArray counts only
        // once, because the first copy is already inserted when the second is checked.
        for (int i = 0; i < cardCodeArray.Count; i++){
            if (cardCodeTemp.IndexOf(cardCodeArray[i])==-1){
                cardCodeTemp.Insert(0,cardCodeArray[i]);
                newCards.Add(i);
            }
        }

        //加入了新的卡牌
        if(newCards.Count>0){
            // Because new codes were prepended, positions 0 to newCards.Count-1 belong to new
            // cards, and existing children slide to the slots after them over 0.2 s.
            List<Vector3> tempArray = Positions= getPosition(cardCodeTemp.Count);
            int index1 = newCards.Count;
            foreach (Transform child in transform) {
                if(child.name != "front" ){
                    child.DOMove(tempArray[index1],0.2f);
                    index1++;
                }
            }
            for(int i=0;i<cardCodeArray.Count;i++){
                index = newCards.IndexOf(i);
                int preIndex = cardCodeTemp.IndexOf(cardCodeArray[i]);
                int tmpIndex = 0;
                // With an empty hand, tmpIndex is 0 and the first requested code seeds the list,
                // so later iterations use the search branch.
                if(tempCardCodeOriginal.Count<=0){
                    tmpIndex = 0;
                    tempCardCodeOriginal.Add(cardCodeArray[0]);
                }else{
                    //获取位置加入下一张同种卡牌，否则出牌后堆中会出现一张正在播放动画的卡牌中间插入一张同种卡牌的背面
                    for(int j=tempCardCodeOriginal.Count-1;j>=0;j--){
                        if(tempCardCodeOriginal[j]==cardCodeArray[i]){
                            tmpIndex =j + 1;
                            tempCardCodeOriginal.Insert(tmpIndex,cardCodeArray[i]);
                            break;
                        }else{
                            if(j==0){
                                tmpIndex = 0;
                                tempCardCodeOriginal.Insert(tmpIndex,cardCodeArray[i]);
                            }
                        }
                    }

                }
                // Any position index above 999 aborts the whole call with null.
                if(preIndex>999){
                    return null;
                }
                // Key = i, code, tmpIndex padded to three digits, then 1 for a new card or 0
                // otherwise. Example: i=2, code 45, tmpIndex 1, new gives 2450011. int.Parse
                // throws on strings beyond int.MaxValue, and Add throws if two entries build the
                // same number.
                if(index==-1){
                    dic.Add(int.Parse(i.ToString() + cardCodeArray[i].ToString() +
                                      tmpIndex.ToString().PadLeft(3, '0') +"0"), tempArray[preIndex]);
                }
                else{

                    dic.Add(int.Parse(i.ToString()+ cardCodeArray[i].ToString() +
                                      tmpIndex.ToString().PadLeft(3, '0') +"1"), tempArray[preIndex]);
                }
            }
            return dic;
        }
        // With no new codes and an empty hand there is nothing to place.
        if (this.transform.childCount == 0 ) {
            return null;
        }
        //未加入卡牌
        for(int i=0;i<cardCodeArray.Count;i++){
            int preIndex = cardCodeTemp.IndexOf(cardCodeArray[i]);
            int tmpIndex = 0;
            //在存放没有修改基地卡牌的列表中根据基地卡牌剩余的数量获取相对的位置，然后在存放有修改基地卡牌的列表中只有相同种类卡牌间插入
            for (int j = tempCardCodeOriginal.Count - 1; j >= 0; j--) {
                if (tempCardCodeOriginal[j] == cardCodeArray[i]) {
                    tmpIndex = j + 1;
                    tempCardCodeOriginal.Insert(tmpIndex, cardCodeArray[i]);
                    break;
                }
            }
            if(preIndex>999){
                return null;
            }
            // Existing cards keep their current world position, taken from the child at preIndex.
            dic.Add(int.Parse(i.ToString() + cardCodeArray[i].ToString()
                                  + tmpIndex.ToString().PadLeft(3, '0')+"0"), this.transform.GetChild(preIndex).position);
        }
        return dic;
    }
    /// <summary>
    /// For each matching card this turns on the last two children of its transform and raises
    /// CardNum, so matched cards need at least two children.
    /// </summary>
    public void AddExistCardNum(int cardCode) {
        if (this.transform.childCount <= 0)
            return;
        foreach (Transform child in transform) {
            if (child.name != "front") {
                Dominion_Card tmp= child.GetComponentInChildren<Dominion_Card>();
                if (tmp == null) {
                    Transform front = this.transform.Find("front");
                    if (front == null)
                        continue;
                    tmp = front.GetComponent<Dominion_Card>();
                }
                if (tmp.cardBean.cardcode == cardCode){
                    int childCount = tmp.transform.childCount;
                    tmp.transform.GetChild(childCount - 1).gameObject.SetActive(true);
                    tmp.transform.GetChild(childCount - 2).gameObject.SetActive(true);
                    tmp.CardNum++;
                }
            }
        }
    }
    //详细查看，博物馆，花园
    //手牌详细的查看
    public Sequence ShowDetailCard(Transform cardTrans){
        float times =2.5f;
        Vector2 transformSize = cardTrans.parent.GetComponent<RectTransform>().rect.size;
        // Reparenting makes the card the panel's last child, so it draws above the rest of the
        // hand.
        cardTrans.SetParent(this.transform);
        Sequence seq = DOTween.Sequence();
        // Rises by half its scaled height while growing 2.5 times in 0.3 s; with a parent 224 high
        // it rises 280. The caller gets the sequence to chain or await.
        seq.Append(cardTrans.transform.DOMove(cardTrans.position + Vector3.up * transformSize.y * times / 2, 0.3f));
        seq.Join(cardTrans.transform.DOScale(Vector3.one * times, 0.3f));
        return seq;
    }
    //手牌详细的查看
    public void HideDetailCard(Transform cardTrans,Action HideDetailCardCallback=null,float duringTime=0.3f){
        Transform tempParent =null;
        // A card lacking Dominion_Card logs the error and leaves tempParent null.
        try{
            tempParent = cardTrans.GetComponent<Dominion_Card>().parent;
        }catch(Exception e){
            Debug.LogError(e);
        }
        // A card already at its own parent at scale 1 runs the callback at once with no tween.
        if (cardTrans.transform.parent == tempParent &&
            Mathf.Abs(cardTrans.transform.localScale.y - 1) <= Mathf.Epsilon) {
            if (HideDetailCardCallback != null) {
                HideDetailCardCallback();
            }
            return;
        }
        cardTrans.SetParent(tempParent);
        // Moving to first sibling puts the returning card behind its siblings.
        cardTrans.SetAsFirstSibling();
        Sequence seq = DOTween.Sequence();
        // The tween is stored on the card so other code holding the card can reach it.
        cardTrans.GetComponent<Dominion_Card>().seq=seq;
        seq.Append(cardTrans.DOLocalMove(Vector3.zero, duringTime));
        seq.Join(cardTrans.DOScale(Vector3.one, duringTime));
        seq.OnComplete(delegate{
            if (HideDetailCardCallback != null) {
                HideDetailCardCallback();
            }
        });
    }
    //正常选牌时，手牌卡牌动画
    public void GetCardToFinger(Transform cardTrans, Transform parent,PointerEventData eventData ){
        // The status action runs only after the card returns from any detail view.
        HideDetailCard(cardTrans,()=>{
            Dominion_Card card = cardTrans.GetComponentInChildren<Dominion_Card>();
            switch(HandCardStatus){
            case HandCardStatus.DaPai:
            case HandCardStatus.WangZuo:
                Dominion_AudioManager.AudioType audioType;
                // Card codes 127 to 129 inclusive play the coin sound; otherwise isattack 1 picks
                // the attack sound and everything else the action sound.
                if(card.cardBean.cardcode>=127&&card.cardBean.cardcode<=129){
                    audioType = Dominion_AudioManager.AudioType.getCoin;
                }
                else if(card.cardBean.isattack==1){
                    audioType = Dominion_AudioManager.AudioType.playOutAttackCard;
                }
                else{

                    audioType = Dominion_AudioManager.AudioType.playOutActionCard;
                }
                Dominion_AudioManager.Instance().PlayExfSound(audioType);
                card.PlayCard();
                break;
            case HandCardStatus.QiPai:
                // Like the statuses below, it proceeds only while tempCardCount is at most
                // canSelectCardNum, but passes true as the second argument of ShowTempCard.
                if (temp.tempCardCount>Dominion_Data.Instance().canSelectCardNum)
                    break;
                anim.ShowTempCard(Dominion_FingerController.DragCard, true, ()=>{
                    Dominion_FingerController.ResetDrag();
                }, true);
                break;
            case HandCardStatus.YiChu:
            case HandCardStatus.QianZhuang:
            case HandCardStatus.KuangKeng:
                if (temp.tempCardCount <= Dominion_Data.Instance().canSelectCardNum) {
                    anim.ShowTempCard(Dominion_FingerController.DragCard, false,()=>{
                        Dominion_FingerController.ResetDrag();
                    }, true);
                }
                break;
            // These statuses, and any status without a case, leave the card where it is.
            case HandCardStatus.HuChenghe:
            case HandCardStatus.JiaChen:
              break;
            }
        }, 0.3f);
    }

    //购买结束后，行动牌除了光效
    public void EndActionClearActionCardEffect() {
        if (this.transform.childCount <= 0) {
            return;
        }
        foreach (Transform child in transform) {
            // Children without their own Dominion_Card are skipped.
            Dominion_Card tmp = child.GetComponentInChildren<Dominion_Card>();
            if (tmp == null)
                continue;
                // cardtype 1 cards lose their glow.
                if (tmp.cardBean.cardtype == 1) {
                    tmp.Color = Color.clear;
                }
        }
    }
    //购买结束后，有钱币的情况下钱币才会发光
    public void EndActionHighLightCashEffect() {
        if (this.transform.childCount <= 0) {
            return;
        }
        foreach (Transform child in transform) {
            Dominion_Card tmp = child.GetComponentInChildren<Dominion_Card>();
            if (tmp == null)
                continue;
            // cardtype 2 cards glow green while buyNum is above zero and are cleared otherwise.
            if (tmp.cardBean.cardtype == 2) {
                if (Dominion_Data.Instance().buyNum > 0) {
                            tmp.Color = Color.green;
                    }else{
                        tmp.Color = Color.clear;
                }
                }
            }
    }
}
