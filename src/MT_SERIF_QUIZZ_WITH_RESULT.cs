/*
 * Pairs one quiz line record with its list of result records.
 */
using UnityEngine;
using System.Collections.Generic;

public class MT_SERIF_QUIZZ_WITH_RESULT
{
    public MT_SERIF_QUIZZ mtSerif;
    public List<MT_SERIF_QUIZZ_RESULT> listResults;
}
