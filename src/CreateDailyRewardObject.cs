/*
 * Declares an empty class with no fields or methods, so it holds nothing.
 */
using UnityEngine;

public class CreateDailyRewardObject
{

}
