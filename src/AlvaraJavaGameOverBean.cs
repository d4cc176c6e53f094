/*
 * Wraps the list of per-player results for a finished game.
 */
using System.Collections.Generic;

public class AlvaraJavaGameOverBean
{
    public List<AlvaraJavaGameOverPlayerBean> gameresults;
}
