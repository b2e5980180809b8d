/*
 * Holds endpoint URLs for the production and test servers, plus a small type that turns an order
 * status code into display text. URLs that end in an empty query value or a trailing slash are
 * prefixes, ready for an id or other value to be appended.
 */
using UnityEngine;

public class DF
{
    /// <summary>
    /// 正式域名
    /// </summary>
    public const string MainDomain = "https://api.tourguide.example";

    /// <summary>
    /// The link ends in id= after the hash route, so a full share link is this page with an id
    /// appended.
    /// </summary>
    public const string ShareH5WXPage = "https://share.tourguide.example/scenic-share/index.html#/?id=";


    /// <summary>
    /// 测试域名
    /// </summary>
    public const string TestDomain = "http://test.tourguide.example:8011/testData";


    // 获取视频目录相关信息（音频/进入指定方向退回地点等等）
    public const string GetVideoExtraInfos = "https://api.tourguide.example/scenic/resort/video/extra?resort_id=";
    /// <summary>
    /// Each test endpoint points at a fixed JSON file and takes a no parameter where the production
    /// URL takes resort_id.
    /// </summary>
    public const string TestGetVideoExtraInfos = "http://test.tourguide.example:8011/testData/extraN.json?no=";

    // 获取视频目录视频信息
    public const string GetVideoInfos = "https://api.tourguide.example/scenic/resort/videos?resort_id=";
    public const string TestGetVideoInfos = "http://test.tourguide.example:8011/testData/video1.json?no=";

    // 获取视频目录语音信息
    public const string GetVoiceInfos = "https://api.tourguide.example/scenic/resort/voices?resort_id=";
    public const string TestGetVoiceInfos = "http://test.tourguide.example:8011/testData/voice1.json?no=";

    // 获取视频目录GPS信息
    public const string GetGPSInfos = "https://api.tourguide.example/scenic/resort/gps?resort_id=";
    public const string TestGetGPSInfos = "http://test.tourguide.example:8011/testData/gps1.json?no=";


    //获取视频目录景点信息
    public const string GetScenicPoint = "https://api.tourguide.example/scenic/spots?page=1&page_size=40&resort_id=";
    public const string TestGetScenicPoint = "http://test.tourguide.example:8011/testData/spoint1.json?no=";

    //获取短视频目录信息
    public const string GetShortVideoInfos = "https://api.tourguide.example/short-videos/random?gps=";

    //上传观看/语音任务
    public const string PostUserTask = "https://api.tourguide.example/user/member/task";

    //获取商品支付信息
    public const string GetPayGoodsId = "https://api.tourguide.example/pay?goods_id=";

    //获取商品状态
    public const string GetOrderInfo = "https://api.tourguide.example/order/goods?id=";

    //获取景区信息
    public const string GetScenicInfoByID = "https://api.tourguide.example/scenic/resort?id=";

    //获取视频信息
    public const string GetVideoInfoByID = "https://api.tourguide.example/vods/";

    //获取语音包信息
    public const string GetVoicePackageInfoByID = "https://api.tourguide.example/commentaries/";

    //获取商品支付信息
    public const string GetPayGoodsInfo = "https://api.tourguide.example/pay/goods?id=";

    /// <summary>
    /// Holds an order status code and maps it to Chinese display text.
    /// </summary>
    public class OrderInfoResponse
    {
        public string status;
        public string showText {
            get {
                // Codes 1, 2 and 3 map to purchased, not purchased and unpaid; any other value,
                // including null, falls through to an empty string.
                switch (status)
                {
                    case "1":
                        return "已购买";
                    case "2":
                        return "未购买";
                    case "3":
                        return "未支付";
                }
                return string.Empty;
            }
        }
    }
}
