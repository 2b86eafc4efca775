/*
 * Declares no members beyond those that SingletonMonoBehaviour<OfferCarPack> provides.
 */
using UnityEngine;

public class OfferCarPack : SingletonMonoBehaviour<OfferCarPack>
{

}
