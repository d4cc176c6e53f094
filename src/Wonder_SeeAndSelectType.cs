/// <summary>
/// What the see-and-select panel offers: the discard pile to build from (skill 3) or the
/// neighbours' purple era cards to copy (skill 4). The numbers are the btnSkill sprite indexes.
/// </summary>
public enum Wonder_SeeAndSelectType
{
    AbandonCard = 1,
    PurpleEraCard = 2
}
