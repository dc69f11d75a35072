/*
 * An MVC controller that renders shopping pages from product data. Each product action builds a
 * new CoupangModel around the injected CoupangPartners client, awaits one fetch and passes the
 * result to its view. The category and brand routes check the route id against an enum before
 * fetching, and use that enum's display name as the page heading. The search action also writes
 * each keyword to the database through the injected DBContext.
 */
using System.Security.Cryptography;
using Microsoft.AspNetCore.Authorization;
using Microsoft.AspNetCore.Mvc;
using goods.Models;
using goods.Models.Coupang;
using static goods.Models.Coupang.Request;
using goods.Models.Coupang.Search;
using Product = goods.Models.Coupang.Product;

namespace goods.Controllers;

public class HomeController : Controller
{
    private readonly ILogger<HomeController> _logger;
    private readonly CoupangPartners _coupangPartners;
    /// <summary>
    /// Only the search action uses this, to store one SearchKeyword row per request.
    /// </summary>
    private readonly DBContext _context;

    public HomeController(ILogger<HomeController> logger, CoupangPartners coupangPartners, DBContext context)
    {
        this._logger = logger;
        this._coupangPartners = coupangPartners;
        this._context = context;
    }
    
    [HttpGet("/")]
    public IActionResult Index()
    {
        return View();
    }
    
    [HttpGet("/Event")]
    public IActionResult Event()
    {
        // Each tuple holds an index, an outbound link, an image path under /image and a caption.
        // The view reads them from ViewBag.Data.
        var data = new[]
        {
            (1, "https://link.coupang.com/a/b69T8Q", "/image/1.png", "패션 LAST SALE! 최대 70% 할인"),
            (2, "https://link.coupang.com/a/b69UJh", "/image/2.png", "기분 좋은 선물! E쿠폰/기프티콘"),
            (3, "https://link.coupang.com/a/b69UPW", "/image/3.png", "골드박스"),
            (4, "https://link.coupang.com/a/b69UUT", "/image/4.png", "펜션/풀빌라 와우회원 할인"),
            (5, "https://link.coupang.com/a/b69UYJ", "/image/5.png", "로켓프레시, 맛있는 최저가"),
            (6, "https://link.coupang.com/a/b69U57", "/image/6.png", "[모바일 전용] 쿠팡라이브 럭키박스"),
            (7, "https://link.coupang.com/a/b69VaS", "/image/7.png", "로켓패션, 역대급 할인 아울렛관"),
            (8, "https://link.coupang.com/a/b69VfM", "/image/8.png", "로켓프레시, 마트 기획전"),
            (9, "https://link.coupang.com/a/b69VkQ", "/image/9.png", "로켓프레시, 식단관리"),
            (10, "https://link.coupang.com/a/b69VsR", "/image/10.png", "로켓프레시, 가격역전"),
            (11, "https://link.coupang.com/a/b69Vwb", "/image/11.png", "홈인테리어, 공간별 인테리어 추천"),
            (12, "https://link.coupang.com/a/b69VGB", "/image/12.png", "로켓패션, 로켓배송 금주의 신상"),
            (13, "https://link.coupang.com/a/b69VKU", "/image/13.png", "가전디지털, 가성비 게이밍 모니터"),
            (14, "https://link.coupang.com/a/b69VOH", "/image/14.png", "가전디지털, 갤럭시 버즈"),
            (15, "https://link.coupang.com/a/b69VU1", "/image/15.png", "가전디지털, 프리미엄 게이밍 노트북"),
            (16, "https://link.coupang.com/a/b69V3V", "/image/16.png", "가전디지털, 게이밍 노트북"),
            (17, "https://link.coupang.com/a/b69V6U", "/image/17.png", "가전/디지털, 프리미엄 오디오"),
            (18, "https://link.coupang.com/a/b69Wb9", "/image/18.png", "로켓패션, 반품 마켓"),
            (19, "https://link.coupang.com/a/b69WhM", "/image/19.png", "쿠팡트래블, 매일 만나는 여행 특가"),
            (20, "https://link.coupang.com/a/b69Wlr", "/image/20.png", "도서/문구, 책 한잔"),
            
        };
        
        var random = new Random();
        // Sorting by a fresh random key for each element shuffles the list on every request.
        // ToArray fixes that order before the view runs. OrderBy is deferred, so without ToArray
        // each enumeration in the view would call random.Next again and reshuffle.
        ViewBag.Data = data.OrderBy(_ => random.Next()).ToArray();
        return View();
    }
    
    [HttpGet("/GoldBox")]
    public async Task<IActionResult> GoldBox()
    {
        // The model is rebuilt on every request, but the CoupangPartners client it wraps is the
        // injected one.
        var model = new CoupangModel(_coupangPartners);
        Product.Response itemList = await model.GetGoldBoxProduct();

        return View(itemList);
    }
    
    [HttpGet("/category/{id}")]
    public async Task<IActionResult> Category([FromRoute] int id)
    {
        // IsDefined with an int checks that the id equals a declared member value. Any other id
        // gets a 400 before the API is called, so the later cast to Categories always names a real
        // member with a display name.
        if (!Enum.IsDefined(typeof(Categories), id))
        {
            return BadRequest("잘못된 접근입니다.");
        }
        
        var model = new CoupangModel(_coupangPartners);
        Product.Response itemList = await model.GetCategoryProduct(id);
        
        Categories category = (Categories)id;
        string categoryName = category.GetDisplayName();
        ViewBag.CategoryName = categoryName;

        return View(itemList);
    }
    
    [HttpGet("/pl/{id}")]
    public async Task<IActionResult> Pl([FromRoute] int id)
    {
        // This applies the same guard to Brand ids for the private-label page.
        if (!Enum.IsDefined(typeof(Brand), id))
        {
            return BadRequest("잘못된 접근입니다.");
        }

        var model = new CoupangModel(_coupangPartners);
        Product.Response itemList = await model.GetPlProduct(id);
        
        Brand pl = (Brand)id;
        string plName = pl.GetDisplayName();
        ViewBag.PlName = plName;
        
        return View(itemList);
    }
    
    [HttpGet("/search")]
    public async Task<IActionResult> Search(string keyword)
    {
        // A missing or empty keyword query parameter gets a 400 before any search or logging
        // happens.
        if (string.IsNullOrEmpty(keyword))
        {
            return BadRequest("검색어를 입력해주세요.");
        }
        
        var model = new CoupangModel(_coupangPartners);
        Response itemList = await model.GetSearchProduct(keyword);

        ViewBag.Keyword = keyword;

        // The keyword, client address, User-Agent header and server-local time are recorded only
        // after the search has returned. If the search throws, no row is written.
        await _context.SearchKeyword.AddAsync(new SearchKeyword
        {
            Keyword = keyword,
            IPAddress = Request.HttpContext.Connection.RemoteIpAddress.ToString(),
            UserAgent = Request.Headers["User-Agent"],
            CreatedAt = DateTime.Now,
        });
        // AddAsync only starts tracking the entity. This call is what commits the row.
        await _context.SaveChangesAsync();
        
        return View(itemList);
    }
    
    /// <summary>
    /// Caching is disabled, so each error response is built fresh. The request id comes from the
    /// current Activity if there is one, and otherwise from the connection's trace identifier.
    /// </summary>
    [ResponseCache(Duration = 0, Location = ResponseCacheLocation.None, NoStore = true)]
    public IActionResult Error()
    {
        return View(new ErrorViewModel { RequestId = System.Diagnostics.Activity.Current?.Id ?? HttpContext.TraceIdentifier });
    }
}
