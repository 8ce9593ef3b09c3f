# Writes the sample files that the start screen's "Sample Files" opens: TIMSS 2019 (survey M7), grade 4, Austria and
# Germany, file types ASG (student background), ASA (student achievement) and ACG (school background), each as .sav,
# .sas7bdat and .RData, by haven 2.5.1 (Debian r-cran-haven). Every value is invented. Run in this folder: Rscript samples.R
library(haven)
set.seed(2019)
lab <- function(x, label) { attr(x, "label") <- label; x }
omit <- c("Omitted or invalid" = 9)
for (cnt in c("AUT", "DEU")) {
  # four schools (i) of one class and three students each (s: a student's school); a jackknife zone holds two schools
  s <- rep(1:4, each = 3)
  schwgt <- round(runif(4, 20, 60), 4)
  common <- function(i) data.frame(
    IDCNTRY = labelled(rep(c(AUT = 40, DEU = 276)[[cnt]], length(i)), c(Austria = 40, Germany = 276), label = "*COUNTRY ID*"),
    IDSCHOOL = lab(5000 + i, "*SCHOOL ID*"))
  jk <- function(i) data.frame(JKZONE = lab(c(1, 1, 2, 2)[i], "*JACKKNIFE ZONE*"),
    JKREP = lab(c(0, 1, 0, 1)[i], "*JACKKNIFE REPLICATE CODE*"),
    IDBID = lab(rep("M7", length(i)), "IDB identifier"), stringsAsFactors = FALSE)
  student <- data.frame(common(s), IDCLASS = lab(500001 + 100 * s, "*CLASS ID*"),
    IDSTUD = lab(50000101 + 10000 * s + 0:2, "*STUDENT ID*"))
  totwgt <- schwgt[s] * round(runif(12, 8, 12), 4)
  ability <- rnorm(12, 500, 80)
  pv <- as.data.frame(lapply(1:5, function(k) lab(round(ability + rnorm(12, 0, 25), 5),
    paste(c("1st", "2nd", "3rd", "4th", "5th")[k], "Plausible Value Mathematics"))))
  names(pv) <- sprintf("ASMMAT%02d", 1:5)
  scores <- data.frame(TOTWGT = lab(totwgt, "*TOTAL STUDENT WEIGHT*"), HOUWGT = lab(totwgt * 12 / sum(totwgt), "*HOUSE WEIGHT*"),
    SENWGT = lab(totwgt * 500 / sum(totwgt), "*SENATE WEIGHT*"), jk(s), pv)
  files <- list(
    ASG = data.frame(student,
      ASBG01 = labelled_spss(c(sample(1:2, 11, TRUE), 9), c(Girl = 1, Boy = 2, omit), na_values = 9, label = "GEN\\SEX OF STUDENT"),
      ASBG04 = labelled_spss(c(9, sample(1:5, 11, TRUE)), c("None or very few (0-10 books)" = 1, "One shelf (11-25 books)" = 2,
        "One bookcase (26-100 books)" = 3, "Two bookcases (101-200 books)" = 4, "Three or more bookcases (more than 200)" = 5, omit),
        na_values = 9, label = "GEN\\AMOUNT OF BOOKS IN YOUR HOME"),
      scores),
    ASA = data.frame(student, IDBOOK = lab(1:12, "*BOOKLET ID*"),
      M051043 = labelled_spss(c(sample(0:1, 11, TRUE), 9), c("No credit" = 0, "Full credit" = 1, omit), na_values = 9,
        label = "Fraction of a shape shaded"),
      scores),
    ACG = data.frame(common(1:4), ACBG01 = lab(round(runif(4, 80, 600)), "GEN\\TOTAL ENROLLMENT OF STUDENTS"),
      ACBG05B = labelled_spss(c(1, 3, 5, 9), c(Urban = 1, Suburban = 2, "Medium size city or large town" = 3,
        "Small town or village" = 4, "Remote rural" = 5, omit), na_values = 9, label = "GEN\\TYPE OF IMMEDIATE AREA"),
      SCHWGT = lab(schwgt, "*SCHOOL WEIGHT*"), jk(1:4)))
  for (ft in names(files)) {
    df <- files[[ft]]
    name <- paste0(ft, cnt, "M7")
    write_sav(df, paste0(name, ".sav"))
    write_sas(df, paste0(name, ".sas7bdat"))
    save(df, file = paste0(name, ".RData"))
  }
}
