public enum Enum_BallColor {}
public enum Enum_CardType {}
public enum Enum_SkillType {}
public enum Gizmos_BallColor {}
public enum MsgType {}
