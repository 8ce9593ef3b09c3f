# Writes the provider test files: three students of two countries, with variable and value labels and a
# missing value, by haven 2.5.1 (Debian r-cran-haven). Run in this folder: Rscript students.R
library(haven)
df <- data.frame(
  IDCNTRY = labelled(c(36, 40, 40), c(Australia = 36, Austria = 40), label = "Country ID"),
  IDSTUD = c(10101, 40101, 40102),
  ASBG01 = labelled_spss(c(1, 2, 9), c(Girl = 1, Boy = 2, Omitted = 9), na_values = 9, label = "Sex of students"),
  IDBID = c("TIMSS2023", "TIMSS2023", "TIMSS2023"),
  stringsAsFactors = FALSE)
attr(df$IDSTUD, "label") <- "Student ID"
attr(df$IDBID, "label") <- "IDB identifier"
write_sav(df, "students.sav")
write_sav(df, "students_none.sav", compress = "none")
write_sav(df, "students_zsav.sav", compress = "zsav")
write_sas(df, "students.sas7bdat")
save(df, file = "students.RData")
