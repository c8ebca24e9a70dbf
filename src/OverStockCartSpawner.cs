/*
 * Waits until the game controller is active, hides every cart, then shows one cart per profile
 * overstock record whose investigation hasn't started. Each record is matched to a cart by
 * back-room id against the cart's target back-stock section, and records with no matching cart are
 * skipped.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using ObleDor.Data;

public class OverstockCartSpawner : MonoBehaviour {
    [SerializeField] private OverstockCart[] carts;

    private IEnumerator Start() {
        while(!Singleton<GameController>.IsActive) {
            yield return null;
        }
        var cartDatas = Singleton<GameController>.Instance.GameProfile.overstockCarts;

        foreach(var cart in carts) {
            cart.gameObject.SetActive(false);
        }

        foreach(var data in cartDatas) {
            if(data.startInvestigating) {
                continue;
            }
            var cart = GetCartByBackroomId(data.backRoomId);
            if(null != cart) {
                cart.Init(data);
                cart.gameObject.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Returns the first cart whose target section ID equals id, or null; two records with the same
    /// id would both initialise that one cart, and the later record wins.
    /// </summary>
    private OverstockCart GetCartByBackroomId(string id) {
        foreach(var cart in carts) {
            if(cart.TargetBackstockSection.ID == id) {
                return cart;
            }
        }
        return null;
    }
}
