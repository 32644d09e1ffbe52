/*
 * Holds one molecule's id and whether it is the correct answer.
 */
using UnityEngine;

public class MoleculeScript : MonoBehaviour
{
    public int id;
    public bool isCorrect;
}
