using System.Collections.Generic;
public class BearsPark_ActionBean {}
public class BearsPark_CardBean {}
public class BearsPark_GameBean {}
public class BearsPark_GoldCardBean {}
public class BearsPark_MapBean {}
public class BearsPark_MapPiceBean {}
public class BearsPark_PlayerBean : AlvaraBasePlayerBean {}
public class BearsPark_RecoverBean : AlvaraBaseRecoverBean {}
public class BearsPark_ScoreCardBean {}
public enum BearsPark_PlayerActionState { None, Idle, CanAction, ChooseResource }
public enum MapType { }
public enum PiceAction { None }
