/*
 * Declares a controller class with no state and an empty constructor.
 */
using UnityEngine;

public class MissionsController
{
    public MissionsController()
    {

    }
}
