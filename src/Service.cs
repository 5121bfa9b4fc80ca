/*
 * Wraps each server endpoint in a static method that builds a JsonOperation and starts it. Each
 * operation is built from a URL, optional success, failure and finally callbacks, and a flat list
 * of alternating keys and values. Every method returns the operation so the caller can hold or
 * inspect it. UpdateUserStatus assembles its list conditionally; the others pass fixed pairs
 * inline.
 */
using UnityEngine;
using System.Collections.Generic;
using ObveZa.MonoBehaviour.WWW.Json;

public static class Service
{
    //・Userステータスの更新
    public static JsonOperation UpdateUserStatus(
        System.Action<JsonOperation> success, System.Action<JsonOperation> failure, System.Action<JsonOperation> @finally,
        string appVer, string deviceId, string country, string userName,
        int stage, double playTime, int eventStars, int star, int level, int tapPoints, int eventId,
        int diamondNum, string userAchieve, string userEvent, string userDifficult, string userItems,
        bool notificationFlag, string comment, int catId, int bedId
    )
    {
        // Keys and values are added in pairs, key first, so the list length stays even and each
        // value follows its key; adding one without the other would shift every later pair.
        List<string> nextParam = new List<string>();

        nextParam.Add("app_ver");
        nextParam.Add(appVer);

        nextParam.Add("device_id");
        nextParam.Add(deviceId);

        nextParam.Add("country_code");
        nextParam.Add(country);

        // Null or empty names are left out rather than sent blank.
        if (!string.IsNullOrEmpty(userName))
        {
            nextParam.Add("user_name");
            nextParam.Add(userName);
        }

        nextParam.Add("user_state01");
        nextParam.Add(stage.ToString());

        nextParam.Add("user_state02");
        // The int cast truncates play time toward zero, so 123.9 is sent as 123.
        nextParam.Add(((int)playTime).ToString());

        nextParam.Add("user_state03");
        nextParam.Add(eventStars.ToString());

        nextParam.Add("user_state04");
        nextParam.Add(star.ToString());

        nextParam.Add("user_state05");
        nextParam.Add(level.ToString());

        nextParam.Add("user_state07");
        nextParam.Add(tapPoints.ToString());

        // eventId, catId and bedId are sent only when positive; zero or a negative value omits the
        // key.
        if (eventId > 0)
        {
            nextParam.Add("user_state08");
            nextParam.Add(eventId.ToString());
        }

        nextParam.Add("user_state10");
        nextParam.Add(diamondNum.ToString());

        nextParam.Add("user_achieve");
        nextParam.Add(userAchieve);

        nextParam.Add("user_event");
        nextParam.Add(userEvent);

        nextParam.Add("user_difficult");
        nextParam.Add(userDifficult);

        nextParam.Add("user_items");
        nextParam.Add(userItems);

        nextParam.Add("push_flag");
        // The flag is sent as the string 1 or 0.
        nextParam.Add(notificationFlag ? "1" : "0");

        nextParam.Add("comment");
        nextParam.Add(comment);

        // catId is sent under icon_id and bedId under user_level, keys that differ from the
        // parameter names.
        if (catId > 0)
        {
            nextParam.Add("icon_id");
            nextParam.Add(catId.ToString());
        }

        if (bedId > 0)
        {
            nextParam.Add("user_level");
            nextParam.Add(bedId.ToString());
        }

        // The callbacks come before the pairs, and nextParam.ToArray supplies the pairs as the
        // trailing arguments.
        JsonOperation operation = JsonManager.Create(URL.UpdateUserStatus,
            success, failure, @finally, nextParam.ToArray());

        operation.Start();
        return operation;
    }
    //・Userステータスの削除フラグ更新
    public static JsonOperation UpdateUserStatusDeleteFlg(
        System.Action<JsonOperation> success, System.Action<JsonOperation> failure, System.Action<JsonOperation> @finally,
        string deviceId
    )
    {
        // Uses the same endpoint as UpdateUserStatus but sends only the device id and delete_flg
        // set to 0.
        JsonOperation operation = JsonManager.Create(URL.UpdateUserStatus,
            success, failure, @finally, "device_id", deviceId, "delete_flg", "0");

        operation.Start();
        return operation;
    }

    //・UserId紐付きの全データを取得
    public static JsonOperation LoadUserStatusJewel12(
        System.Action<JsonOperation> success, System.Action<JsonOperation> failure, System.Action<JsonOperation> @finally,
        string deviceId
    )
    {
        // Sends only the device id, to the LoadUserStatusJoin endpoint.
        JsonOperation operation = JsonManager.Create(URL.LoadUserStatusJoin,
            success, failure, @finally, "device_id", deviceId);

        operation.Start();
        return operation;
    }

    //・Facebookフレンド取得
    public static JsonOperation InsertFacebook(
        string facebookId, string requestId, int int01, int int02, int int03,
        int int04, int int05, string string01, string string02, string string03, string string04, string string05
    )
    {
        // Takes no callbacks, so the caller learns the outcome only through the returned
        // operation; the ints are sent as decimal strings.
        JsonOperation operation = JsonManager.Create(URL.InsertFacebook,
            "facebook_id", facebookId,
            "request_id", requestId,
            "int01", int01.ToString(),
            "int02", int02.ToString(),
            "int03", int03.ToString(),
            "int04", int04.ToString(),
            "int05", int05.ToString(),
            "string01", string01,
            "string02", string02,
            "string03", string03,
            "string04", string04,
            "string05", string05
        );

        operation.Start();
        return operation;
    }

    //・機種変コード読み込み
    public static JsonOperation DeviceLoadChangeCode(
        System.Action<JsonOperation> success, System.Action<JsonOperation> failure, System.Action<JsonOperation> @finally,
        string deviceId
    )
    {
        JsonOperation operation = JsonManager.Create(URL.DeviceLoadChangeCode,
            success, failure, @finally,
            "device_id", deviceId
        );

        operation.Start();
        return operation;
    }

    //・機種変の実行
    public static JsonOperation DeviceExecuteDeviceChange(
        System.Action<JsonOperation> success, System.Action<JsonOperation> failure, System.Action<JsonOperation> @finally,
        string deviceId, string invitationCode, string changeCode
    )
    {
        // The device id, invitation code and change code go as three pairs to the device-change
        // endpoint.
        JsonOperation operation = JsonManager.Create(URL.DeviceExecuteDeviceChange,
            success, failure, @finally,
            "device_id", deviceId,
            "invitation_code", invitationCode,
            "change_code", changeCode
        );

        operation.Start();
        return operation;
    }
}
