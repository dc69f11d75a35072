/*
 * Holds an optional search keyword, category and brand, each null until set. It also defines the
 * category and brand enums, whose members carry explicit numbers and display names. GetDisplayName
 * reads those display names back through reflection and falls back to the member name when none is
 * present.
 */
using System.ComponentModel.DataAnnotations;

namespace goods.Models.Coupang
{
    public class Request
    {
        public string? Keyword { get; set; } = null;

        private Categories? _Category = null;

        public Categories? Category
        {
            get { return _Category; }
            set
            {
                _Category = value;
            }
        }

        private Brand? _BrandID = null;

        public Brand? BrandID 
        {
            get { return _BrandID; }
            set
            {
                _BrandID = value;
            }
        }

        /// <summary>
        /// The numbers are explicit and skip values such as 1005 and 1009, so members cannot be
        /// enumerated by counting up from 1001.
        /// </summary>
        public enum Brand
        {
            [Display(Name = "탐사")] Tamsa = 1001,
            [Display(Name = "코멧")] Comet = 1002,
            [Display(Name = "Gomgom")] Gomgom = 1003,
            [Display(Name = "줌")] Zoom = 1004,
            [Display(Name = "곰곰")] GomgomKorean = 1006,
            [Display(Name = "꼬리별")] Kkoribyul = 1007,
            [Display(Name = "베이스알파에센셜")] BaseAlphaEssential = 1008,
            [Display(Name = "비타할로")] VitaHalo = 1010,
            [Display(Name = "비지엔젤")] BeeZNgel = 1011
        }

        /// <summary>
        /// These values also have gaps; for example, nothing lies between 1002 and 1010.
        /// </summary>
        public enum Categories
        {
            [Display(Name = "여성패션")] WomenFashion = 1001,
            [Display(Name = "남성패션")] MenFashion = 1002,
            [Display(Name = "뷰티")] Beauty = 1010,
            [Display(Name = "출산/유아동")] BabyAndKids = 1011,
            [Display(Name = "식품")] Food = 1012,
            [Display(Name = "주방용품")] KitchenSupplies = 1013,
            [Display(Name = "생활용품")] HouseholdItems = 1014,
            [Display(Name = "홈인테리어")] HomeInterior = 1015,
            [Display(Name = "가전디지털")] ElectronicsAndDigital = 1016,
            [Display(Name = "스포츠/레저")] SportsAndLeisure = 1017,
            [Display(Name = "자동차용품")] AutomotiveSupplies = 1018,
            [Display(Name = "도서/음반/DVD")] BooksMusicDVDs = 1019,
            [Display(Name = "완구/취미")] ToysAndHobbies = 1020,
            [Display(Name = "문구/오피스")] StationeryAndOffice = 1021,
            [Display(Name = "헬스/건강식품")] HealthAndSupplements = 1024,
            [Display(Name = "국내여행")] DomesticTravel = 1025,
            [Display(Name = "해외여행")] OverseasTravel = 1026,
            [Display(Name = "반려동물용품")] PetSupplies = 1029,
            [Display(Name = "유아동패션")] KidsFashion = 1030
        };
    }

    public static class EnumExtensions
    {
        /// <summary>
        /// Finds the enum member by name and returns the Name from its DisplayAttribute, so
        /// Brand.Gomgom yields "Gomgom", and a member without the attribute yields its own name.
        /// The value must be a defined member: for an undefined number such as (Brand)1005,
        /// ToString gives "1005", GetMember returns an empty array, and indexing it throws.
        /// </summary>
        public static string GetDisplayName(this Enum enumValue)
        {
            var enumType = enumValue.GetType();
            var memberInfo = enumType.GetMember(enumValue.ToString());
            var attributes = memberInfo[0].GetCustomAttributes(typeof(DisplayAttribute), false);
            var displayAttribute = attributes.FirstOrDefault() as DisplayAttribute;

            return displayAttribute?.Name ?? enumValue.ToString();
        }
    }
}
